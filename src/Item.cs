/*
 * Shop item asset made from the Create menu, exposing its id, name, description, cost and sprite
 * as read-only properties. Shop looks items up by ID and subtracts Cost from saved money.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Item", menuName = "Item")]
public class Item : ScriptableObject
{
	#region Exposed Attributes
		[SerializeField]
		private int id;
		
		[SerializeField]
		private string name;
		
		[SerializeField]
		private string description;
		
		/// <summary>
		/// Shop shows it with group separators, e.g. 1500 as "1,500 G" under an en-US culture.
		/// </summary>
		[SerializeField]
		private int cost;
		
		[SerializeField]
		private Sprite sprite;
	#endregion
	
	#region Properties
		public int ID
		{
			get
			{
				return this.id;
			}
		}
		
		public string Name
		{
			get
			{
				return this.name;
			}
		}
		
		public string Description
		{
			get
			{
				return this.description;
			}
		}
		
		public int Cost
		{
			get
			{
				return this.cost;
			}
		}
		
		public Sprite Sprite
		{
			get
			{
				return this.sprite;
			}
		}
	#endregion
}
