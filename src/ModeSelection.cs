/*
 * Drives the mode selection screen. SetNetworkMode switches between offline and online and
 * preselects the first mode of that list. SetGameMode picks a mode by id, and UpdatePanel mirrors
 * the current mode's name, description and image. Finish passes the network mode and mode ID to
 * SelectionManager and loads WrestlerSelection, but only once a mode is set.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;

public class ModeSelection : MonoBehaviour
{
	#region Public Attributes
		public GameMode currentMode;
		public NetworkMode networkMode;
		public Text modeTitle;
		public Text modeDescription;
		public Image modeSprite;
		public Image offlineButton;
		public Image onlineButton;
	#endregion
	
	private void Start()
	{
		// PauseBGM(false) unpauses the music and fades it back up.
		SoundManager.Instance.PauseBGM(false);
		UpdatePanel();
	}
	
	#region Components Functions
		/// <summary>
		/// This does not refresh the panel, so UpdatePanel must be called after it for the choice
		/// to show.
		/// </summary>
		public void SetGameMode(int modeId)
		{
			// Set game mode.
			currentMode = Database.Instance.GetGameMode(modeId);
		}
	#endregion
	
	public void UpdatePanel()
	{
		// Update mode panel.
		if (currentMode == null)
		{
			modeTitle.text = string.Empty;
			modeDescription.text = string.Empty;
			modeSprite.sprite = null;
		}
		else
		{
			modeTitle.text = currentMode.Name;
			modeDescription.text = currentMode.Description;
			modeSprite.sprite = currentMode.Image;
		}
	}
	
	#region Components Functions
		public void SetNetworkMode(int networkNo)
		{
			// Replace with new game mode.
			if (networkMode == (NetworkMode) networkNo)
			{
				return;
			}
			
			// A number matching neither value skips both branches but is still stored below,
			// leaving currentMode unchanged.
			if (networkNo == (int) NetworkMode.Offline) // Offline.
			{
				List<GameMode> gameModes = Database.Instance.GetOfflineGameModes();
				// A null or empty list leaves no mode, which makes Finish do nothing until one is
				// chosen.
				currentMode = (gameModes != null && gameModes.Count > 0) ? gameModes[0] : null;
			}
			else if (networkNo == (int) NetworkMode.Online) // Online.
			{
				List<GameMode> gameModes = Database.Instance.GetOnlineGameModes();
				currentMode = (gameModes != null && gameModes.Count > 0) ? gameModes[0] : null;
			}
			
			networkMode = (NetworkMode) networkNo;
			UpdatePanel();
		}
		
		public void Finish()
		{
			// Have select a mode?
			if (currentMode == null)
			{
				// With no mode, nothing is sent and the scene stays.
				return;
			}
			
			// Send modes to singleton.
			SelectionManager.Instance.NetworkMode = networkMode;
			SelectionManager.Instance.GameMode = currentMode.ID;
			
			// Load wrestler selection.
			SceneManager.LoadScene("WrestlerSelection");
		}
	#endregion
}
