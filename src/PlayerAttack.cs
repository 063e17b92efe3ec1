/*
 * Turns player input into punches, uppercuts, dodges and Roffo commands for one fighter. Each move
 * first checks for death and for a fight that already has a winner. It then spends stamina from
 * the shared PlayerInfo stats, fires animator triggers and sets the attack type that Hitbox
 * compares against. ToggleAction keeps the attacking or dodging flag and PlayerInfo.currentAction
 * set for up to one second, and AttackPoint reads these flags when a hitbox is touched. Awake
 * registers this script on every child AttackPoint.
 */
using System.Collections;
using UnityEngine;

public class PlayerAttack : MonoBehaviour {
	public bool attacking;
	public bool dodging;
	/// <summary>
	/// Counts the ToggleAction coroutines still waiting, so overlapping actions return to Neutral
	/// only when the last one ends.
	/// </summary>
	private int runningActions;
	public Animator animator;
	public PlayerInfo infoScript;

	public float CurrentClipTime {
		get {
			return animator.GetCurrentAnimatorStateInfo(0).length;
		}
	}

	public float AttackDamage {
		get {
			if (infoScript == null)
				return 0.0f;
			return infoScript.currentStats.power;
		}
	}

	public float Stamina {
		get {
			return infoScript != null ? infoScript.currentStats.stamina : 0.0f;
		}
		set {
			if (!infoScript)
				return;

			infoScript.currentStats.stamina = value;
		}
	}

	public float MaxStamina {
		get {
			return infoScript != null ? infoScript.wrestlerData.Stats.stamina : 0.0f;
		}
	}

	public bool IsDead {
		get {
			if (infoScript == null)
				return false;
			return infoScript.dead;
		}
	}

	void Awake() {
		animator = GetComponent<Animator>();
		infoScript = GetComponent<PlayerInfo>();

		AttackPoint[] points = GetComponentsInChildren<AttackPoint>();
		foreach (AttackPoint point in points)
			point.Init(this);
	}

	/// <summary>
	/// Has no attacking check, so light punches can chain during a running attack. Each costs 1.1
	/// stamina and flips attackDirection, so punches alternate left, right, left.
	/// </summary>
	public void LightPunch() {
		if (IsDead || FightManager.Instance.winner != PlayerNumber.None)
			return;

		DirectionType dir = infoScript.attackDirection;
		if (dir == DirectionType.Left) {
			if (Stamina < 1.1f)		// Not enough stamina
				return;

			animator.SetTrigger("LeftPunch");
			// In Roffo the LightPunch trigger is not set and the hit counts as Middle instead of
			// High.
			if (infoScript.currentState != WrestlerState.Roffo) {
				animator.SetTrigger("LightPunch");
				infoScript.attackType = HitboxType.High;
			}
			else if (infoScript.currentState == WrestlerState.Roffo) {
				infoScript.attackType = HitboxType.Middle;
			}
			ExpendStamina(-1.1f);
			StartCoroutine(ToggleAction(WrestlerAction.Attack, CurrentClipTime));
			infoScript.attackDirection = DirectionType.Right;
		}
		else if (dir == DirectionType.Right) {
			if (Stamina < 1.1f)		// Not enough stamina
				return;

			animator.SetTrigger("RightPunch");
			if (infoScript.currentState != WrestlerState.Roffo) {
				animator.SetTrigger("LightPunch");
				infoScript.attackType = HitboxType.High;
			}
			else if (infoScript.currentState == WrestlerState.Roffo) {
				infoScript.attackType = HitboxType.Middle;
			}
			ExpendStamina(-1.1f);
			StartCoroutine(ToggleAction(WrestlerAction.Attack, CurrentClipTime));
			infoScript.attackDirection = DirectionType.Left;
		}
	}

	/// <summary>
	/// Unlike LightPunch, this is refused while attacking; it costs 3.0 stamina and always hits
	/// High.
	/// </summary>
	public void UppercutPunch() {
		if (IsDead || attacking || FightManager.Instance.winner != PlayerNumber.None)
			return;
		
		DirectionType dir = infoScript.attackDirection;
		if (dir == DirectionType.Left) {
			if (Stamina < 3.0f)		// Not enough stamina
				return;

			animator.SetTrigger("Uppercut");
			animator.SetTrigger("LeftPunch");
			infoScript.attackType = HitboxType.High;
			ExpendStamina(-3.0f);
			StartCoroutine(ToggleAction(WrestlerAction.Attack, CurrentClipTime));
			infoScript.attackDirection = DirectionType.Right;
		}
		else if (dir == DirectionType.Right) {
			if (Stamina < 3.0f)		// Not enough stamina
				return;
			
			animator.SetTrigger("Uppercut");
			animator.SetTrigger("RightPunch");
			infoScript.attackType = HitboxType.High;
			ExpendStamina(-3.0f);
			StartCoroutine(ToggleAction(WrestlerAction.Attack, CurrentClipTime));
			infoScript.attackDirection = DirectionType.Left;
		}
	}

	/// <summary>
	/// Spends 0.7 stamina without a minimum check; ExpendStamina clamps the result at zero.
	/// </summary>
	public void Dodge() {
		if (IsDead || attacking || FightManager.Instance.winner != PlayerNumber.None)
			return;

		animator.SetTrigger("Dodge");
		ExpendStamina(-0.7f);// Expend stamina	
		StartCoroutine(ToggleAction(WrestlerAction.Dodge, CurrentClipTime));
	}

	/// <summary>
	/// Outside Roffo it asks FightManager to start Roffo; inside Roffo it acts only when the mode
	/// is Smash.
	/// </summary>
	public void RoffoStance() {
		if (IsDead || FightManager.Instance.winner != PlayerNumber.None)
			return;

		if (infoScript.currentState != WrestlerState.Roffo)
			FightManager.Instance.InitiateRoffo(infoScript.playerNumber);
		else if (infoScript.currentState == WrestlerState.Roffo) {
			RoffoMode roffoMode = FightManager.Instance.roffoMode;
			if (roffoMode == RoffoMode.Smash) {
				FightManager.Instance.RoffoSmash(infoScript.playerNumber);
			}
		}
	}

	/// <summary>
	/// The cost is added, so callers pass negative values, and the result is clamped to the range
	/// from 0 to MaxStamina. For example, stamina of 2.0 drops to 0.9 after a light punch, which
	/// then refuses another light punch.
	/// </summary>
	void ExpendStamina(float cost) {
		Stamina += cost;
		Stamina = Stamina < 0.0f ? 0.0f : Stamina;
		Stamina = Stamina > MaxStamina ? MaxStamina : Stamina;
	}

	/// <summary>
	/// Duration is capped at one second, so a 1.4 s clip keeps attacking true for 1.0 s. With two
	/// overlapping punches, the first timer drops runningActions from 2 to 1 and stops, leaving the
	/// second to reset the state.
	/// </summary>
	IEnumerator ToggleAction(WrestlerAction action, float duration) {
		duration = duration > 1.0f ? 1.0f : duration;

		if (action == WrestlerAction.Attack)
			attacking = true;
		else if (action == WrestlerAction.Dodge)
			dodging = true;
		
		infoScript.currentAction = action; // Flag action
		runningActions++;
		yield return new WaitForSeconds(duration);
		// A light punch chained onto this action is still running; its own timer ends the action.
		if (--runningActions > 0)
			yield break;
		infoScript.currentAction = WrestlerAction.Neutral;

		if (action == WrestlerAction.Attack)
			attacking = false;
		else if (action == WrestlerAction.Dodge)
			dodging = false;
	}
}
