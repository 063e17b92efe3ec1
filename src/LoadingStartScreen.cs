/*
 * Branches at startup on whether a save exists. If SaveManager.Load succeeds, MainMenu opens after
 * three seconds. Otherwise the loading object is hidden and the name input is shown. CreateSave,
 * called from the UI, builds a save from the typed name and takes the same delayed path.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingStartScreen : MonoBehaviour
{
	#region Public Attributes
		public GameObject nameInput;
		public GameObject loading;
		public Text username;
	#endregion
	
	private void Start()
	{
		// Fades the music down while this screen is up.
		SoundManager.Instance.PauseBGM(true);
		
		if (SaveManager.Instance.Load())
		{
			// Transfer.
			Invoke("LoadMainMenu", 3f);
		}
		else
		{
			// New game.
			PresetGame();
		}
	}
	
	#region Components Functions
		public void LoadMainMenu()
		{
			SceneManager.LoadScene("MainMenu");
		}
		
		private void PresetGame()
		{
			// Set objects.
			loading.SetActive(false);
			nameInput.SetActive(true);
		}
		
		public void CreateSave()
		{
			// Create save and load main menu.
			if (!String.IsNullOrEmpty(username.text))
			{
				SaveManager.Instance.CreateSave(username.text);
				loading.SetActive(true);
				nameInput.SetActive(false);
				// The string names the method Invoke calls, so renaming LoadMainMenu breaks this
				// delay.
				Invoke("LoadMainMenu", 3f);
			}
		}
	#endregion
}
