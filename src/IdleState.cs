/*
 * A StateMachineBehaviour that holds the AI still for a random time. On entry it zeroes the
 * movement parameters and sets Idle on the animator running it. In Lewato, or in a Roffo prepare,
 * an IdleWait coroutine on AIState clears Idle after IdleTime seconds, and exit clears it as well.
 */
using UnityEngine;
using System.Collections;

public class IdleState : StateMachineBehaviour
{
	public Animator animator;
	public Animator Animator;
	public AIState stateScript;
	public AIBrain brainScript;

	protected GameObject go;
	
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

		if (state == WrestlerState.Lewato)
		{
			Animator.SetBool("LewatoMove", false);
			Animator.SetBool("LewatoIdle", true);
			Animator.SetFloat("Forward", 0);
			
			stateScript.StartCoroutine(IdleWait(IdleTime(state)));
		}
		else if (state == WrestlerState.Roffo)
		{
			Animator.SetFloat("Forward", 0);
			Animator.SetBool("RoffoMove", false);
			Animator.SetFloat("RoffoDir", 0);

			// In other roffo modes no timer starts, so Idle stays set until the state is left.
			if (roffo == RoffoMode.Prepare)
			{
				stateScript.StartCoroutine(IdleWait(IdleTime(state)));
			}
		}

		animator.SetBool("Idle", true);
		brainScript.moveDirection = MoveDirection.None;
	}
	
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.SetBool("Idle", false);
	}
	
	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		
	}

	/// <summary>
	/// Draws the wait from the brain's AI stats: one range for Lewato, another for Roffo, and 0 for
	/// any other state.
	/// </summary>
	float IdleTime(WrestlerState state)
	{
		WrestlerAIStats aiStats = brainScript.currentAIStats;
		if (state == WrestlerState.Lewato)
		{
			return Random.Range(aiStats.minIdleTime, aiStats.maxIdleTime);
		}
		else if (state == WrestlerState.Roffo)
		{
			return Random.Range(aiStats.minRoffoIdleTime, aiStats.maxRoffoIdleTime);
		}
		else
		{
			return 0;
		}
	}

	IEnumerator IdleWait(float time)
	{
		yield return new WaitForSeconds(time);
		animator.SetBool("Idle", false);
	}
}
