/*
 * Applies incoming hits to an AI wrestler. Init gathers the UI, camera, particles and brain. In
 * Lewato, GetHit either blocks or takes damage; during a roffo prepare it passes scaled damage to
 * FightManager. The animator callbacks do nothing.
 */
using UnityEngine;

public class HitState : StateMachineBehaviour
{
	public bool frameFreezing;

	public GameObject blockParticle;
	public GameObject hitParticle;

	public Animator Animator;
	public FightUIManager uiScript;
	public GameCam camScript;
	public AIBrain brainScript;

	protected GameObject go;

	public float Health
	{
		get { return brainScript != null ? brainScript.currentStats.health : 0; }
		set
		{
			if (!brainScript)
			{
				return;
			}
			
			brainScript.currentStats.health = value;
		}
	}

	public float MaxHealth
	{
		get { return brainScript != null ? brainScript.wrestlerData.Stats.health : 0; }
	}

	public void Init(GameObject go, Animator Animator, AIBrain brainScript)
	{
		this.go = go;
		this.Animator = Animator;
		this.brainScript = brainScript;
		uiScript = FindObjectOfType<FightUIManager>();
		camScript = FindObjectOfType<GameCam>();
		blockParticle = Database.Instance.GetParticle(0);
		hitParticle = Database.Instance.GetParticle(1);
	}

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{

	}
	
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		
	}
	
	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		
	}

	public void GetHit(float damage, Vector3 contactPoint)
	{
		if (brainScript.dead)
		{
			return;
		}

		WrestlerState state = brainScript.currentState;
		if (state == WrestlerState.Lewato)
		{
			// In Lewato a wrestler that is not attacking blocks and takes no damage. One caught
			// mid-attack loses the full damage, with health clamped at 0.
			if (brainScript.currentAction == WrestlerAction.Neutral)
			{
				// Particle index 0 marks a block and index 1 a landed hit throughout this method.
				PoolManager.Instance.UseParticle(0, contactPoint);
				Animator.SetTrigger("Block");
				SoundManager.Instance.PlaySFX("daan");
			}
			else if (brainScript.currentAction == WrestlerAction.Attack)
			{
				PoolManager.Instance.UseParticle(1, contactPoint);
				Health -= damage;
				Health = Health < 0 ? 0 : Health;
				Animator.SetTrigger("PunchHitKnockback");
				camScript.Zoom();
				SoundManager.Instance.PlaySFX("punch");
			}

			// Health reaching exactly 0 ends the round by knockout. Setting dead then makes later
			// GetHit calls return at once.
			if (Health == 0)
			{
				Animator.SetTrigger("SmashHitForward");
				Animator.SetBool("Kneel", true);
				SoundManager.Instance.PlaySFX("daan");
				brainScript.dead = true;				
				FightManager.Instance.EndRound(brainScript.playerNumber, WinType.Knockout);
			}

			uiScript.TrailPlayerHealth(brainScript.playerNumber, brainScript);
		}
		else if (state == WrestlerState.Roffo)
		{
			// The roffo mode comes from FightManager rather than the brain's copy, and modes other
			// than Prepare ignore the hit.
			RoffoMode roffo = FightManager.Instance.roffoMode;
			if (roffo == RoffoMode.Prepare)
			{
				if (brainScript.currentAction == WrestlerAction.Neutral)
				{
					PoolManager.Instance.UseParticle(0, contactPoint);
					// Roffo hits are scaled before going to FightManager: damage 12 gives 2 when
					// neutral and 4 when attacking (below).
					float newDamageRoffo = damage / 6;
					FightManager.Instance.RoffoHit(newDamageRoffo, brainScript.playerNumber);
					camScript.Zoom();
					SoundManager.Instance.PlaySFX("daan");
				}
				else if (brainScript.currentAction == WrestlerAction.Attack)
				{
					PoolManager.Instance.UseParticle(1, contactPoint);
					float newDamageRoffo = damage / 3;
					FightManager.Instance.RoffoHit(newDamageRoffo, brainScript.playerNumber);
					Animator.SetTrigger("PunchHitRoffo");
					camScript.Zoom();
					SoundManager.Instance.PlaySFX("punch");
				}
			}
		}
	}
}
