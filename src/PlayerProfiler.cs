/*
 * Fills the profile header and panel from the save when the scene starts: name, win/loss line,
 * money, title, a tinted fist icon and the full fight statistics. First, CheckTitle marks as done
 * every title whose requirements the progress now meets and saves. PresetTitle then shows the
 * highest-indexed done title. The panel copies the header's texts and icon state, so the header is
 * filled first. Shop calls UpdatePurchase after a purchase to refresh only the two money texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerProfiler : MonoBehaviour
{
	#region Public Attributes
		public Text headerUsername;
		public Text headerProgress;
		public Text headerMoney;
		public Text headerTitle;
		public Image fistIcon;
		public Text username;
		public Text money;
		public Text title;
		public Image fist;
		public Text wins;
		public Text losses;
		public Text draws;
		public Text knockouts;
		public Text knockdowns;
		public Text knockoutsReceived;
		public Text knockdownsReceived;
	#endregion
	
	private void Start()
	{
		SaveData saveData = SaveManager.Instance.SaveData;
		
		headerUsername.text = saveData.username;
		// For example, 12 wins and 3 losses give "12 W 3 L".
		headerProgress.text = string.Format("{0} W {1} L", saveData.progress.wins, saveData.progress.losses);
        // "n0" adds group separators and no decimals, e.g. 25000 becomes "25,000 G" under an en-US
        // culture.
        headerMoney.text = string.Format("{0} G", saveData.properties.money.ToString("n0"));
        // Order matters: CheckTitle can mark new titles done, and PresetTitle reads those flags.
        CheckTitle(saveData);
        PresetTitle(saveData);
        
        // Copied from the header only after it is set, so both views show the same values.
        username.text = headerUsername.text;
        money.text = headerMoney.text;
        title.text = headerTitle.text;
        fist.color = fistIcon.color;
        fist.enabled = fistIcon.enabled;
        
        wins.text = string.Format("WINS: {0}", saveData.progress.wins);
        losses.text = string.Format("LOSSES: {0}", saveData.progress.losses);
        draws.text = string.Format("DRAWS: {0}", saveData.progress.draws);
        knockouts.text = string.Format("KOs: {0}", saveData.progress.knockouts);
        knockdowns.text = string.Format("KDs: {0}", saveData.progress.knockdowns);
        knockoutsReceived.text = string.Format("KOs Received: {0}", saveData.progress.knockoutsReceived);
        knockdownsReceived.text = string.Format("KDs Received: {0}", saveData.progress.knockdownsReceived);
	}
	
	#region Title System
		private void CheckTitle(SaveData saveData)
		{
			// Title data entries match database titles by list index, not by Title.ID.
			int titleCount = saveData.properties.titleData.Count;
			
			// Update title data.
			if (titleCount != 0)
			{
				// Walks from the last index down. Each unfinished title is checked on its own, so
				// one pass can mark several titles done.
				for (int titleIndex = (titleCount - 1); titleIndex >= 0; titleIndex--)
				{
					if (!saveData.properties.titleData[titleIndex].done)
					{
						Title title = Database.Instance.GetTitle(titleIndex);
						
						// Must continue if requirements isn't met.
						if (title.Requirements.championships != 0 && title.Requirements.championships > saveData.progress.championships)
						{
							continue;
						}
						
						if (title.Requirements.championshipWins != 0 && title.Requirements.championshipWins > saveData.progress.championshipWins)
						{
							continue;
						}
						
						if (title.Requirements.draws != 0 && title.Requirements.draws > saveData.progress.draws)
						{
							continue;
						}
						
						if (title.Requirements.knockdowns != 0 && title.Requirements.knockdowns > saveData.progress.knockdowns)
						{
							continue;
						}
						
						// Reversed comparison: received knockdowns act as a ceiling, e.g. a limit
						// of 5 passes at 5 and fails at 6.
						if (title.Requirements.knockdownsReceived != 0 && title.Requirements.knockdownsReceived < saveData.progress.knockdownsReceived)
						{
							continue;
						}
						
						if (title.Requirements.knockouts != 0 && title.Requirements.knockouts > saveData.progress.knockouts)
						{
							continue;
						}
						
						// Received knockouts are also a ceiling.
						if (title.Requirements.knockoutsReceived != 0 && title.Requirements.knockoutsReceived < saveData.progress.knockoutsReceived)
						{
							continue;
						}
						
						// Losses are a ceiling too: the player must not have more losses than the
						// requirement.
						if (title.Requirements.losses != 0 && title.Requirements.losses < saveData.progress.losses)
						{
							continue;
						}
						
						if (title.Requirements.wins != 0 && title.Requirements.wins > saveData.progress.wins)
						{
							continue;
						}
						
						// Update objective.
						SaveManager.Instance.SaveData.properties.titleData[titleIndex].done = true;
						SaveManager.Instance.Save();
					}
				}
			}
		}
		
		private void PresetTitle(SaveData saveData)
		{
			int titleCount = saveData.properties.titleData.Count;
			Title current = null;
			
			// Get last title assigned.
			if (titleCount != 0)
			{
				// The highest done index wins. If none is done, current stays null and the header
				// title and icon keep their scene values.
				for (int titleIndex = (titleCount - 1); titleIndex >= 0; titleIndex--)
				{
					if (saveData.properties.titleData[titleIndex].done)
					{
						current = Database.Instance.GetTitle(titleIndex);
						break;
					}
				}
			}
			
			if (current != null)
			{
				// Update values.
				headerTitle.text = current.Name;
				// A fully transparent title color hides the icon and leaves its color unchanged.
				// Any other alpha shows the icon tinted with the title color.
				fistIcon.enabled = (current.Color.a == 0f) ? false : true;
				fistIcon.color = (current.Color.a != 0f) ? current.Color : fistIcon.color;
			}
		}
	#endregion
	
	/// <summary>
	/// Only the money texts change; the stats and title are left as they were.
	/// </summary>
	public void UpdatePurchase()
	{
		// Update money.
		SaveData saveData = SaveManager.Instance.SaveData;
		headerMoney.text = string.Format("{0} G", saveData.properties.money.ToString("n0"));
		money.text = headerMoney.text;
	}
}
