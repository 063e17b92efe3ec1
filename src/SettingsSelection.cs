/*
 * Settings screen bound to the save's config. On Awake it shows the stored match time and the
 * current quality level. It restores the stored difficulty and rounds by invoking the matching
 * button's onClick, so the handlers wired to those buttons run as if clicked. Setters write only
 * into SaveManager's in-memory config; Save persists it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SettingsSelection : MonoBehaviour
{
	#region Public Attributes
		public Slider matchSlider;
		public Text matchTime;
		public Text quality;
		public Button easy;
		public Button normal;
		public Button hard;
		public Button firstRound;
		public Button secondRound;
	#endregion
	
	#region Properties
		public string QualityName
		{
			get
			{
				// Looks up the active quality level's name by its index in the project's quality
				// list.
				return QualitySettings.names[QualitySettings.GetQualityLevel()];
			}
		}
	#endregion
	
	private void Awake()
	{
		SaveData saveData = SaveManager.Instance.SaveData;
		
		// Set values.
		matchSlider.value = saveData.config.matchTime;
		matchTime.text = matchSlider.value.ToString();
		quality.text = QualityName;
		
		DifficultyMode difficultyMode = saveData.config.difficultyMode;
		
		// Set difficulty.
		if (difficultyMode == DifficultyMode.Easy)
		{
			easy.onClick.Invoke();
		}
		else if (difficultyMode == DifficultyMode.Normal)
		{
			normal.onClick.Invoke();
		}
		else if (difficultyMode == DifficultyMode.Hard)
		{
			hard.onClick.Invoke();
		}
		
		int rounds = saveData.config.rounds;
		
		// Set rounds.
		if (rounds == 2)
		{
			firstRound.onClick.Invoke();
		}
		else if (rounds == 3)
		{
			secondRound.onClick.Invoke();
		}
	}
	
	#region Components Functions
		public void SetDifficulty(int difficultyId)
		{
			// Update data.
			SaveManager.Instance.SaveData.config.difficultyMode = (DifficultyMode) difficultyId;
		}
		
		public void SetMatchTime()
		{
			// Adjust amplitude value.
			float amplitude = Mathf.Clamp(matchSlider.value, 30f, 60f);
			matchTime.text = amplitude.ToString();
			SaveManager.Instance.SaveData.config.matchTime = amplitude;
		}
		
		public void SetRounds(int rounds)
		{
			SaveManager.Instance.SaveData.config.rounds = rounds;
		}
		
		public void AddQuality()
		{
			// Increase quality.
			QualitySettings.IncreaseLevel();
			quality.text = QualityName;
		}
		
		public void MinusQuality()
		{
			// Decrease quality.
			QualitySettings.DecreaseLevel();
			quality.text = QualityName;
		}
		
		/// <summary>
		/// Persists the config changes the setters above made in memory.
		/// </summary>
		public void Save()
		{
			// Save data.
			SaveManager.Instance.Save();
		}
	#endregion
}
