/*
 * Shows the frame rate in white at the top-left of the screen. The number is recomputed each frame
 * and drawn from OnGUI.
 */
using UnityEngine;

public class FPSDisplay : MonoBehaviour 
{
	#region Public Attributes
		public int fps;
	#endregion
	
	private void Update()
	{
		// Unscaled delta keeps the reading unaffected by Time.timeScale. A 0.016 s frame gives
		// 62.5, which truncates to 62.
		fps = (int) (1f / Time.unscaledDeltaTime);
	}
	
	private void OnGUI()
	{
		GUIStyle style = new GUIStyle();
     
        // Set FPS style.
        style.fontSize = Screen.height * 2 / 100;
        style.normal.textColor = Color.white;
        
        // Display FPS.
        GUI.Label(new Rect(0, 0, Screen.width, Screen.height * 2 / 100), string.Format("{0}", fps), style);
    }
}
