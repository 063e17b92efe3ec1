/*
 * On scene start it plays and unpauses the fight music, starts the fight, and then fills in the
 * fight UI.
 */
using UnityEngine;

public class FightStarter : MonoBehaviour {
	public FightUIManager uiScript;
	
	private void Awake() {
		uiScript = GetComponent<FightUIManager>();
	}

	private void Start() {
		SoundManager.Instance.PlayBGM("Bgm2");
		SoundManager.Instance.PauseBGM(false);
		FightManager.Instance.StartFight();
		uiScript.PresetInfo();
	}
}
