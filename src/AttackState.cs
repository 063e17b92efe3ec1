/*
 * A StateMachineBehaviour that makes the AI attack while its animator state is active. On entry it
 * rolls a burst count, or during a roffo smash it starts a repeating AIState.Smash invoke. Each
 * update starts one attack unless one is already running. The AttackWait coroutine runs on
 * AIState, because this behaviour cannot host coroutines; it holds attacking true for the clip
 * length, then decrements the burst and writes it to the AttackBurst parameter. Init must be
 * called before the state is entered, since the hooks dereference brainScript and stateScript.
 */
using UnityEngine;
using System.Collections;

public class AttackState : StateMachineBehaviour
{
	int attackBurst;
	public bool attacking;
	Coroutine attackWait;

	public Animator animator;
	public Animator Animator;
	public AIState stateScript;
	public AIBrain brainScript;

	protected GameObject go;

	public float AttackDamage
	{
		get { return brainScript != null ? brainScript.currentStats.power : 0; }
	}

	public float Stamina
	{
		get { return brainScript != null ? brainScript.currentStats.stamina : 0; }
	}

	public float CurrentClipTime
	{
		get { return Animator != null ? Animator.GetCurrentAnimatorStateInfo(0).length : 0; }
	}
	
	public bool IsDead
	{
		get { return brainScript != null ? brainScript.dead : false; }
	}

	public void Init(GameObject go, Animator Animator, AIBrain brainScript, AIState stateScript)
	{
		this.go = go;
		this.Animator = Animator;
		this.brainScript = brainScript;
		this.stateScript = stateScript;
	}
	
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		this.animator = animator;

		WrestlerState state = brainScript.currentState;
		RoffoMode roffo = brainScript.currentRoffo;
		WrestlerAIStats aiStats = brainScript.currentAIStats;

		if (state == WrestlerState.Lewato || (state == WrestlerState.Roffo && roffo == RoffoMode.Prepare))
		{
			// The int overload of Random.Range excludes its max, so bursts range from
			// minAttackBurst to maxAttackBurst - 1.
			attackBurst = Random.Range(aiStats.minAttackBurst, aiStats.maxAttackBurst);
		}
		else if (state == WrestlerState.Roffo && roffo == RoffoMode.Smash)
		{
			float smashInterval = Random.Range(aiStats.minSmashRate, aiStats.maxSmashRate);
			stateScript.InvokeRepeating("Smash", smashInterval, smashInterval);
		}
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		attacking = false;
		attackBurst = 0;
		// The pending AttackWait is stopped so it cannot decrement the burst or reset the action
		// after the state is left.
		if (attackWait != null)
		{
			stateScript.StopCoroutine(attackWait);
		}
		brainScript.currentAction = WrestlerAction.Neutral;
		animator.SetInteger("AttackBurst", attackBurst);
		stateScript.StopSmash();
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (attacking)
		{
			return;
		}
		
		Attack(animator);
	}

	void Attack(Animator animator)
	{
		if (IsDead)
		{
			return;
		}

		// Both rolls give 1 to 9. Values up to 5 (5 of 9) pick a light punch and the left hand;
		// the rest pick an uppercut and the right hand.
		int left_right = Random.Range(1, 10);
		int light_uppercut = Random.Range(1, 10);
		if (brainScript.currentState == WrestlerState.Lewato)
		{
			if (light_uppercut <= 5)
			{
				if (FightManager.Instance.winner != PlayerNumber.None)
				{
					return;
				}

				// A light punch needs and costs 1.1 stamina, and the uppercut below needs and
				// costs 3.
				if (Stamina < 1.1f)
				{
					return;
				}

				Animator.SetTrigger("LightPunch");
				if (left_right <= 5)
				{
					Animator.SetTrigger("LeftPunch");
				}
				else
				{
					Animator.SetTrigger("RightPunch");
				}

				brainScript.attackType = HitboxType.High;
				attackWait = stateScript.StartCoroutine(AttackWait(CurrentClipTime));
				stateScript.ExpendStamina(-1.1f);
			}
			else if (light_uppercut > 5)
			{
				if (FightManager.Instance.winner != PlayerNumber.None)
				{
					return;
				}

				if (Stamina < 3f)
				{
					return;
				}

				Animator.SetTrigger("Uppercut");
				if (left_right <= 5)
				{
					Animator.SetTrigger("LeftPunch");
				}
				else
				{
					Animator.SetTrigger("RightPunch");
				}

				brainScript.attackType = HitboxType.High;
				attackWait = stateScript.StartCoroutine(AttackWait(CurrentClipTime));
				stateScript.ExpendStamina(-3f);
			}
		}
		else if (brainScript.currentState == WrestlerState.Roffo)
		{
			RoffoMode roffo = brainScript.currentRoffo;
			// Roffo prepare punches have no stamina cost and hit the Middle box.
			if (roffo == RoffoMode.Prepare)
			{
				if (FightManager.Instance.winner != PlayerNumber.None)
				{
					return;
				}

				if (left_right <= 5)
				{
					Animator.SetTrigger("LeftPunch");
				}
				else
				{
					Animator.SetTrigger("RightPunch");
				}

				brainScript.attackType = HitboxType.Middle;
				attackWait = stateScript.StartCoroutine(AttackWait(CurrentClipTime));
			}
		}
	}

	/// <summary>
	/// attacking is set on the first step, before the wait, so OnStateUpdate stops starting new
	/// attacks at once.
	/// </summary>
	IEnumerator AttackWait(float time)
	{
		attacking = true;

		brainScript.currentAction = WrestlerAction.Attack;
		yield return new WaitForSeconds(time);
		brainScript.currentAction = WrestlerAction.Neutral;

		attackBurst--;
		attackBurst = attackBurst < 0 ? 0 : attackBurst;
		animator.SetInteger("AttackBurst", attackBurst);
		attacking = false;
	}
}
