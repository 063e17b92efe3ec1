/*
 * Shows the player and opponent from SelectionManager with a stage number and starts the intro
 * animation. It then loads the chosen stage scene asynchronously.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class VersusScreen : MonoBehaviour
{	
	#region Public Attributes
		public Image firstPlayerAvatar;
		public Image secondPlayerAvatar;
		public Text firstPlayerName;
		public Text secondPlayerName;
		public Text stageName;
		public GameObject canvas;
		public Animator animator;
	#endregion
	
	private void Start()
	{
		SoundManager.Instance.PauseBGM(true);
		Startup();
		// The delay is 2.5 s plus the length of animator layer 0's current state, e.g. a 1.5 s
		// state gives 4 s.
		Invoke("Finish", 2.5f + animator.GetCurrentAnimatorStateInfo(0).length);
	}
	
	private void Startup()
	{
		// Get data.
		Wrestler player = SelectionManager.Instance.GetPlayer();
		Wrestler opponent = SelectionManager.Instance.GetOpponent();
		
		// Set data.
		firstPlayerAvatar.sprite = player.Sprite;
		secondPlayerAvatar.sprite = opponent.Sprite;
		firstPlayerName.text = player.Name;
		secondPlayerName.text = opponent.Name;
		// A match count of 0 shows as stage 1; otherwise the count itself is shown, e.g. 3 gives
		// "STAGE 3".
		stageName.text = string.Format("STAGE {0}", FightManager.Instance.matches == 0 ? 1 : FightManager.Instance.matches);
		canvas.SetActive(true);
		animator.SetTrigger("Toggle");
	}
	
	/// <summary>
	/// Single mode unloads this scene once the stage scene is loaded.
	/// </summary>
	public void Finish()
	{
		// Load fight.
		SceneManager.LoadSceneAsync(SelectionManager.Instance.GetStageSceneName(), LoadSceneMode.Single);
	}
}
