/*
 * A StateMachineBehaviour that backs the AI away in Lewato. On entry it starts forward at -0.1 and
 * sets a 3.25-second timer that fires RetreatEnd on the animator running it. Each update, unless
 * the brain is dead, lowers forward by 0.1 to a floor of -1 and moves the CharacterController
 * backward along transform.forward. On exit it sets Forward to 0 and moveDirection to None.
 */
using UnityEngine;
using System.Collections;

public class RetreatState : StateMachineBehaviour
{
	public float forward;

	public Transform transform;
	public Animator animator;
	public Animator Animator;
	public AIState stateScript;
	public AIBrain brainScript;
	public CharacterController controller;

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

	public float Speed
	{
		get { return brainScript != null ? brainScript.wrestlerData.Stats.speed : 0; }
	}

	public float LewatoSpeed
	{
		get { return Speed + .2f; }
	}

	public void Init(CharacterController controller, Transform transform, Animator Animator, AIBrain brainScript, AIState stateScript)
	{
		this.controller = controller;
		this.transform = transform;
		this.Animator = Animator;
		this.brainScript = brainScript;
		this.stateScript = stateScript;
	}

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		this.animator = animator;
		forward = -.1f;
		WrestlerState state = brainScript.currentState;

		if (state == WrestlerState.Lewato)
		{
			Animator.SetBool("LewatoIdle", false);
			Animator.SetBool("LewatoMove", true);
			Animator.SetFloat("LewatoDir", LewatoSpeed * forward);
			Animator.SetFloat("Forward", Speed * forward);
			
			// The coroutine runs on AIState because this behaviour has no StartCoroutine of its
			// own.
			stateScript.StartCoroutine(RetreatWait(3.25f));
		}
		
		// Backward is set in every state, though only Lewato moves the controller.
		brainScript.moveDirection = MoveDirection.Backward;
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		brainScript.moveDirection = MoveDirection.None;

		forward = 0;
		Animator.SetFloat("Forward", forward);
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Retreat(animator);
	}

	void Retreat(Animator animator)
	{
		if (brainScript.dead)
		{
			return;
		}

		WrestlerState state = brainScript.currentState;
		if (state == WrestlerState.Lewato)
		{
			// Starting from -0.1, forward reaches -1 after nine updates, and speed in world units
			// per second is its magnitude.
			forward -= .1f;
			forward = forward < -1 ? -1 : forward;
			
			Animator.SetFloat("LewatoDir", LewatoSpeed * forward);
			Animator.SetFloat("Forward", Speed * forward);            
			controller.Move(transform.forward * forward * (Time.smoothDeltaTime));
		}
	}

	IEnumerator RetreatWait(float time)
	{
		yield return new WaitForSeconds(time);
		animator.SetTrigger("RetreatEnd");
	}
}
