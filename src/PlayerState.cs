/*
 * Keeps one fighter's animator in step with the fight. Each frame it copies the fighter's state
 * and Roffo mode from FightManager into PlayerInfo. It then sets the animator bools, floats and
 * layer 1 weight for Idle, Lewato, Roffo or Extras. Standby is handled before the action check,
 * and the parameters are left alone while an attack or dodge runs. Input during the countdown also
 * resumes the fight from here.
 */
using UnityEngine;

public class PlayerState : MonoBehaviour {
	/// <summary>
	/// Set once the Roffo end animations have been triggered, so they fire only once for the life
	/// of this component.
	/// </summary>
	private bool smashEnd;
	private Animator animator;
	public PlayerMove moveScript;
	public PlayerInfo infoScript;

	public float Speed {
		get {
			return infoScript != null ? infoScript.currentStats.speed : 0.0f;
		}
	}
	/// <summary>
	/// The Lewato blend value is 0.2 above speed. For example, a speed of 1.0 and forward of 0.5
	/// give LewatoDir 0.6 and Forward 0.5.
	/// </summary>
	public float LewatoSpeed {
		get {
			return Speed + 0.2f;
		}
	}

	void Start() {
		animator = GetComponent<Animator>();
		infoScript = GetComponent<PlayerInfo>();
		moveScript = GetComponent<PlayerMove>();
		// Every animation on this animator plays 10% faster than authored.
		animator.speed = 1.1f;
	}

	void Update() {
		// Start
		if (FightManager.Instance.countingDown && Input.anyKeyDown)
			FightManager.Instance.ContinueFight();
		
		UpdateStates();
		
		if (infoScript.currentState == WrestlerState.Standby) {
			animator.SetBool("LewatoIdle", true);
			animator.SetBool("LewatoMove", false);
			animator.SetFloat("Forward", 0.0f);
			
			// While standing by, a fighter still takes the Roffo pose if FightManager reports
			// Roffo as the priority state of the fight.
			if (FightManager.Instance.GetPriorityFightState() == WrestlerState.Roffo) {
				// Lock layer weight
				if (animator.GetLayerWeight(1) != 0.0f)
					animator.SetLayerWeight(1, 0.0f);
				
				animator.SetBool("Lewato", false);
				animator.SetBool("Move", false);
				animator.SetBool("Idle", false);
				animator.SetBool("Extras", false);
				animator.SetBool("Roffo", true);
				animator.SetBool("RoffoMove", false);
			}
			return;
		}
		
		// Returns without touching the animator while an action is flagged, so the state bools are
		// not rewritten mid-action.
		if (infoScript.currentAction != WrestlerAction.Neutral)
			return;

		UpdateAnimatorStates();
	}

	void UpdateStates() {
		WrestlerState state = FightManager.Instance.GetFightState(infoScript.playerNumber);
		if (infoScript.currentState != state)
			infoScript.currentState = state;
		
		// currentRoffo is refreshed only while in Roffo, so at other times it holds the last mode.
		RoffoMode roffo = FightManager.Instance.roffoMode;
		if (infoScript.currentState == WrestlerState.Roffo) {
			if (infoScript.currentRoffo != roffo)
				infoScript.currentRoffo = roffo;
		}
	}

	void UpdateAnimatorStates() {
		if (infoScript.currentState == WrestlerState.Idle) {
			// Layer 1 is fully on for Idle and Lewato and turned off for Roffo, Extras and the
			// Standby Roffo pose.
			if (animator.GetLayerWeight(1) != 1.0f)
				animator.SetLayerWeight(1, 1.0f);

			animator.SetBool("Idle", true);
			animator.SetFloat("Forward", 0.0f);
			animator.SetBool("Lewato", false);
			animator.SetBool("Roffo", false);
			animator.SetBool("Extras", false);
		}else if (infoScript.currentState == WrestlerState.Lewato) {
			if (animator.GetLayerWeight(1) != 1.0f)
				animator.SetLayerWeight(1, 1.0f);

			animator.SetBool("Idle", false);
			animator.SetBool("Roffo", false);
			animator.SetBool("Extras", false);
			animator.SetBool("Move", true);
			animator.SetBool("Lewato", true);
			
			if (moveScript.forward == 0.0f) {
				animator.SetBool("LewatoIdle", true);
				animator.SetBool("LewatoMove", false);
				animator.SetFloat("Forward", 0.0f);
			}else {
				animator.SetBool("LewatoMove", true);
				animator.SetBool("LewatoIdle", false);
				if (moveScript.forward > 0.0f) {
					animator.SetFloat("LewatoDir", moveScript.forward * LewatoSpeed);
				}else if (moveScript.forward < 0.0f) {
					animator.SetFloat("LewatoDir", moveScript.forward * LewatoSpeed);
				}
				animator.SetFloat("Forward", moveScript.forward * Speed);
			}
		}else if (infoScript.currentState == WrestlerState.Roffo) {
			// Lock layer weight
			if (animator.GetLayerWeight(1) != 0.0f)
				animator.SetLayerWeight(1, 0.0f);
			
			animator.SetBool("Lewato", false);
			animator.SetBool("Move", false);
			animator.SetBool("Idle", false);
			animator.SetBool("Extras", false);
			animator.SetBool("Roffo", true);
			animator.SetFloat("Forward", 0.0f);
			
			RoffoMode roffoMode = FightManager.Instance.roffoMode;
			PlayerNumber winner = FightManager.Instance.winner;
			// Knockdown type 1 blends the winner with roffoCharge and type 2 fires Smash. The
			// loser gets SmashHitForward or SmashHit and kneels. Any other type only sets End and
			// Win or Kneel.
			if (roffoMode == RoffoMode.Smash && winner != PlayerNumber.None && !smashEnd) {
				animator.SetBool("End", true);

				int knockType = FightManager.Instance.knockdownType;
				if (winner == infoScript.playerNumber) {
					if (knockType == 1)
						animator.SetFloat("RoffoDir", FightManager.Instance.roffoCharge);
					else if (knockType == 2)
						animator.SetTrigger("Smash");

					animator.SetBool("Win", true);
				}else {
					if (knockType == 1)
						animator.SetTrigger("SmashHitForward");
					else if (knockType == 2)
						animator.SetTrigger("SmashHit");
					
					animator.SetBool("Kneel", true);
				}
				
				smashEnd = true;
			}else if (roffoMode == RoffoMode.Prepare) {
				// While preparing, roffoCharge drives the charge blend every frame.
				animator.SetBool("RoffoMove", true);
				animator.SetFloat("RoffoDir", FightManager.Instance.roffoCharge);
			}else {
				animator.SetBool("RoffoMove", false);
			}
		}else if (infoScript.currentState == WrestlerState.Extras) {
			// Lock layer weight
			if (animator.GetLayerWeight(1) != 0.0f)
				animator.SetLayerWeight(1, 0.0f);

			animator.SetBool("Roffo", false);
			animator.SetBool("RoffoMove", false);
			animator.SetBool("Lewato", false);
			animator.SetBool("Move", false);
			animator.SetBool("Idle", false);
			animator.SetFloat("Forward", 0.0f);
			if (!animator.GetBool("Dance1") && !animator.GetBool("Dance2")) { // Pick once then lock forever
				// A danceType other than 1 or 2 leaves both bools false, so the choice is tried
				// again every frame.
				int danceType = FightManager.Instance.danceType;
				animator.SetBool("Dance1", false);
				animator.SetBool("Dance2", false);
				if (danceType == 1)
					animator.SetBool("Dance1", true);
				else if (danceType == 2)
					animator.SetBool("Dance2", true);
			}
			animator.SetBool("Extras", true);
		}
	}
}
