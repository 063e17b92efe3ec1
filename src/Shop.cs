/*
 * Shows one shop item chosen by ID and buys it with saved money. SetItem looks the item up in the
 * database and fills its name, description, formatted cost and sprite. BuyItem adds one to the
 * inventory, subtracts the cost, saves, and asks the scene's PlayerProfiler to refresh its money
 * texts.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Shop : MonoBehaviour
{
	#region Public Attributes
		public List<int> items;
		public int selectedItem;
		public Item item;
		public Text itemName;
		public Text itemDescription;
		public Text itemCost;
		public Image itemSprite;
		public PlayerProfiler profilerScript;
	#endregion
	
	private void Awake()
	{
		// BuyItem uses this reference to refresh the displayed money after a purchase.
		profilerScript = GameObject.FindObjectOfType<PlayerProfiler>();
		SetItem(selectedItem);
	}
	
	#region Components Functions
		public void BuyItem()
		{
			// Have an item to buy?
			if (item == null)
			{
				return;
			}
			
			// Check if has need amount of money and if purchase.
			if (SaveManager.Instance.SaveData.properties.money >= item.Cost)
			{
				// Purchase.
				SaveManager.Instance.SaveData.properties.AddInventoryItem(item.ID, 1);
				SaveManager.Instance.SaveData.properties.money -= item.Cost;
				SaveManager.Instance.Save();
				profilerScript.UpdatePurchase();
			}
			else
			{
				return;
			}
		}
		
		public void SetItem(int itemID)
		{
			this.selectedItem = itemID;
			this.item = Database.Instance.GetItem(this.selectedItem);
			
			// When the lookup gives null, the old texts and sprite stay on screen while BuyItem
			// does nothing.
			if (this.item != null)
			{
				this.itemName.text = this.item.Name;
				this.itemDescription.text = this.item.Description;
				this.itemCost.text = string.Format("{0} G", this.item.Cost.ToString("n0"));
				this.itemSprite.sprite = this.item.Sprite;
			}
		}
	#endregion
}
