/*
 * A StateMachineBehaviour that walks the AI toward its opponent. On entry it sets movement
 * parameters for Lewato or Roffo and may start a roffo. Each update moves the CharacterController
 * along transform.forward and ramps the forward factor from 0.1 to 1 in steps of 0.1, so full
 * speed arrives after ten updates. On exit it resets Forward to 0 and the brain's moveDirection to
 * None.
 */
using UnityEngine;

public class ChaseState : StateMachineBehaviour
{
	float forward;
	
	public Animator Animator;
	public AIBrain brainScript;	
	public CharacterController controller;

	protected Transform transform;
	protected GameObject go;
	
	public float Stamina
	{
		get { return brainScript != null ? brainScript.currentStats.stamina : 0; }
		set
		{
			if (!brainScript)
			{
				return;
			}
			
			brainScript.currentStats.stamina = value;
		}
	}
	
	public float MaxStamina
	{
		get { return brainScript != null ? brainScript.wrestlerData.Stats.stamina : 0; }
	}

	public float HealthPercent
	{
		get { return brainScript != null ? brainScript.currentStats.health / brainScript.wrestlerData.Stats.health : 0; }
	}

	public float Speed
	{
		get { return brainScript != null ? brainScript.wrestlerData.Stats.speed : 0; }
	}

	public float LewatoSpeed
	{
		get { return Speed + .2f; }
	}

	public void Init(CharacterController controller, Transform transform, Animator Animator, AIBrain brainScript)
	{
		this.controller = controller;
		this.transform = transform;
		this.go = this.transform.gameObject;
		this.Animator = Animator;
		this.brainScript = brainScript;
	}
	
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		forward = .1f;

		WrestlerState state = brainScript.currentState;
		WrestlerAIStats aiStats = brainScript.currentAIStats;

		if (state == WrestlerState.Lewato)
		{
			Animator.SetBool("LewatoIdle", false);
			Animator.SetBool("LewatoMove", true);
			Animator.SetFloat("LewatoDir", LewatoSpeed * forward);
			Animator.SetFloat("Forward", Speed * forward);

			// At or below the health tolerance, a roll decides whether to start a roffo.
			// Random.Range(1, 100) yields 1 to 99, and 50 or more wins (50 of 99 values); a Dumb
			// AI rolls 1 to 49 and needs 25 or more (25 of 49).
			if (HealthPercent <= aiStats.minRoffoTolerance)
			{
				int minIntellectRandomRange = aiStats.intellectType == IntellectType.Dumb ? 50 : 100;
				int randomizer = Random.Range(1, minIntellectRandomRange);

				if (randomizer >= minIntellectRandomRange / 2)
				{
					FightManager.Instance.InitiateRoffo(brainScript.playerNumber);
				}
			}
		}
		else if (state == WrestlerState.Roffo)
		{
			Animator.SetFloat("Forward", 0);

			RoffoMode roffo = brainScript.currentRoffo;
			if (roffo == RoffoMode.Charge)
			{
				Animator.SetBool("RoffoMove", true);
				Animator.SetFloat("RoffoDir", FightManager.Instance.roffoCharge);
			}
			else
			{
				Animator.SetBool("RoffoMove", false);
				Animator.SetFloat("RoffoDir", 1);
			}
		}

		brainScript.moveDirection = MoveDirection.Forward;
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		brainScript.moveDirection = MoveDirection.None;

		forward = 0;
		Animator.SetFloat("Forward", forward);
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// Movement uses the factor from the previous update, so the first frame moves at 0.1.
		Chase(animator);

		forward += .1f;
		forward = forward > 1 ? 1 : forward;

		WrestlerState state = brainScript.currentState;
		if (state == WrestlerState.Lewato)
		{
			Animator.SetFloat("LewatoDir", LewatoSpeed * forward);
			Animator.SetFloat("Forward", Speed * forward);
		}
	}

	void Chase(Animator animator)
	{
		WrestlerState state = brainScript.currentState;
		if (state == WrestlerState.Lewato)
		{
			// Speed in world units per second equals forward, which is at most 1.
			controller.Move(transform.forward * forward * (Time.smoothDeltaTime));
		}
		else if (state == WrestlerState.Roffo && animator.GetBool("RoffoCharge"))
		{
			controller.Move(transform.forward * 4 * (Time.smoothDeltaTime));
		}
	}
}
