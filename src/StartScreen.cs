/*
 * Start button handler that opens the LoadingStartScreen scene, where the save is checked.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartScreen : MonoBehaviour
{
	#region Components Functions
		public void StartGame()
		{
			// Start game.
			SceneManager.LoadScene("LoadingStartScreen");
		}
	#endregion
}
