/*
 * Runs each frame to keep an AI wrestler in sync with the fight. It pulls the fight state and
 * roffo mode from FightManager into AIBrain and mirrors them into the character Animator's bools
 * and layer 1 weight. It then adjusts stamina and writes ratios and flags into the brain's
 * separate stateMachine animator, which the StateMachineBehaviours react to. Order in Update
 * matters: states are refreshed first so the animator and stateMachine see this frame's state. The
 * class also hosts the coroutines and Invoke calls that the behaviours start, and it resolves the
 * end of a roffo smash.
 */
using UnityEngine;

public class AIState : MonoBehaviour
{
	Animator animator;
	public AIBrain brainScript;

	void Start()
	{
		animator = GetComponent<Animator>();
		brainScript = GetComponent<AIBrain>();
		
		animator.speed = 1.1f;
	}

	void Update()
	{
		UpdateStates();

		// The stateMachine's Start bool is raised once the fight leaves Idle and is never cleared
		// here.
		if (brainScript.currentState != WrestlerState.Idle)
		{
			if (!brainScript.stateMachine.GetBool("Start"))
			{
				brainScript.stateMachine.SetBool("Start", true);
			}
		}
			
		UpdateAnimatorStates();
		Move();

		UpdateStateMachine();
	}

	/// <summary>
	/// Adds amount to stamina, so positive values regenerate and negative values spend, then clamps
	/// the result to [0, max]. Example: with stamina 2 and max 10, ExpendStamina(-3) gives -1,
	/// which is clamped to 0.
	/// </summary>
	public void ExpendStamina(float amount)
	{
		brainScript.currentStats.stamina += amount;
		brainScript.currentStats.stamina = brainScript.currentStats.stamina < 0 ? 0 : brainScript.currentStats.stamina;
		brainScript.currentStats.stamina = brainScript.currentStats.stamina > brainScript.wrestlerData.Stats.stamina ? brainScript.wrestlerData.Stats.stamina : brainScript.currentStats.stamina;
	}

	void UpdateStates()
	{
		WrestlerState state = FightManager.Instance.GetFightState(brainScript.playerNumber);
		if (brainScript.currentState != state)
		{
			brainScript.currentState = state;
		}

		RoffoMode roffo = FightManager.Instance.roffoMode;
		if (brainScript.currentState == WrestlerState.Roffo && brainScript.currentRoffo != roffo)
		{
			brainScript.currentRoffo = roffo;
		}
	}

	void UpdateAnimatorStates()
	{
		if (brainScript.currentState == WrestlerState.Idle)
		{
			// Idle and Lewato use upper layer 1 at full weight, while Roffo and Extras switch it
			// off.
			if (animator.GetLayerWeight(1) != 1)
			{
				animator.SetLayerWeight(1, 1);
			}
			
			animator.SetBool("Idle", true);
			animator.SetBool("Lewato", false);
			animator.SetBool("Roffo", false);
			animator.SetBool("Extras", false);
			animator.SetBool("Move", true);
		}
		else if (brainScript.currentState == WrestlerState.Lewato)
		{
			if (animator.GetLayerWeight(1) != 1)
			{
				animator.SetLayerWeight(1, 1);
			}

			animator.SetBool("Idle", false);
			animator.SetBool("Roffo", false);
			animator.SetBool("Extras", false);
			animator.SetBool("Lewato", true);
			animator.SetBool("Move", true);
		}
		else if (brainScript.currentState == WrestlerState.Roffo)
		{
			if (animator.GetLayerWeight(1) != 0)
			{
				animator.SetLayerWeight(1, 0);
			}
			
			animator.SetBool("Lewato", false);
			animator.SetBool("Idle", false);
			animator.SetBool("Extras", false);
			animator.SetBool("Roffo", true);
			animator.SetBool("Move", false);

			if (brainScript.currentRoffo == RoffoMode.Charge)
			{
				animator.SetBool("RoffoMove", true);
				animator.SetFloat("RoffoDir", FightManager.Instance.roffoCharge);
			}
			else
			{
				animator.SetBool("RoffoMove", false);
			}
		}
		else if (brainScript.currentState == WrestlerState.Extras)
		{
			if (animator.GetLayerWeight(1) != 0)
			{
				animator.SetLayerWeight(1, 0);
			}

			animator.SetBool("Roffo", false);
			animator.SetBool("RoffoMove", false);
			animator.SetBool("Lewato", false);
			animator.SetBool("Move", false);
			animator.SetBool("Idle", false);
			animator.SetFloat("Forward", 0);

			// A dance is picked only if neither is already running, so danceType is read once per
			// Extras phase. A danceType other than 1 or 2 leaves both dances off.
			if (!animator.GetBool("Dance1") && !animator.GetBool("Dance2"))
			{
				int danceType = FightManager.Instance.danceType;
				animator.SetBool("Dance1", false);
				animator.SetBool("Dance2", false);

				if (danceType == 1)
				{
					animator.SetBool("Dance1", true);
				}
				else if (danceType == 2)
				{
					animator.SetBool("Dance2", true);
				}
			}

			animator.SetBool("Extras", true);
		}
	}

	void UpdateStateMachine()
	{
		// Stamina and Health are sent as fractions of the maximum stats; for example, 3 of 10
		// stamina gives 0.3.
		brainScript.stateMachine.SetFloat("Stamina", brainScript.currentStats.stamina / brainScript.wrestlerData.Stats.stamina);
		brainScript.stateMachine.SetBool("HasStamina", brainScript.currentStats.stamina > 0.09f);
		brainScript.stateMachine.SetFloat("Health", brainScript.currentStats.health / brainScript.wrestlerData.Stats.health);
		brainScript.stateMachine.SetFloat("TargetDistance", Vector3.Distance(transform.position, brainScript.opponent.transform.position));
		brainScript.stateMachine.SetBool("Roffo", brainScript.currentState == WrestlerState.Roffo);
		brainScript.stateMachine.SetBool("RoffoCharge", brainScript.currentRoffo == RoffoMode.Charge);
		brainScript.stateMachine.SetBool("RoffoPrepare", brainScript.currentRoffo == RoffoMode.Prepare);
		brainScript.stateMachine.SetBool("RoffoSmash", brainScript.currentRoffo == RoffoMode.Smash);
	}

	void Move()
	{
		float forward = animator.GetFloat("Forward");
		// The cast truncates toward zero, so any Forward in (-1, 1) counts as standing. A Forward
		// of 0.5 regenerates 0.03 per Update, while 1.0 spends 0.06.
		if ((int)forward == 0)
		{
			ExpendStamina(.03f);
		}
		else
		{
			ExpendStamina(-.06f);
		}
	}

	public void Smash()
	{
		FightManager.Instance.RoffoSmash(brainScript.playerNumber);
	}

	public void StopSmash()
	{
		// Stops the repeating Smash invoke that AttackState starts when the smash state is
		// entered.
		CancelInvoke("Smash");
		if (brainScript.currentState == WrestlerState.Roffo)
		{
			PlayerNumber winner = FightManager.Instance.winner;
			// Once a winner exists during the smash, the winner plays Win with a
			// knockdown-specific move. The loser kneels and plays the matching hit trigger.
			if (brainScript.currentRoffo == RoffoMode.Smash && winner != PlayerNumber.None)
			{
				animator.SetBool("End", true);

				if (winner != PlayerNumber.None)
				{
					int knockdown = FightManager.Instance.knockdownType;
					if (winner == brainScript.playerNumber)
					{
						if (knockdown == 1)
						{
							animator.SetFloat("RoffoDir", FightManager.Instance.roffoCharge);
						}
						else if (knockdown == 2)
						{
							animator.SetTrigger("Smash");
						}

						animator.SetBool("Win", true);
					}
					else
					{
						animator.SetBool("Kneel", true);

						if (knockdown == 1)
						{
							animator.SetTrigger("SmashHitForward");						
						}
						else if (knockdown == 2)
						{
							animator.SetTrigger("SmashHit");
						}
					}
				}
			}
		}
	}
}
