/*
 * Applies incoming hits to one fighter according to its fight state and current action. In Lewato,
 * a neutral fighter blocks, a dodging one ignores the hit, and an attacking one loses health; zero
 * health ends the round by knockout. In Roffo's Prepare mode, hits are turned into reduced
 * knockdown damage that is passed to FightManager. Awake registers this script on every child
 * Hitbox.
 */
using UnityEngine;

public class PlayerHit : MonoBehaviour {
	public GameObject blockParticle;
	public GameObject hitParticle;
	public Animator animator;
	public FightUIManager uiScript;
	public GameCam camScript;
	public PlayerInfo infoScript;

	public float Health {
		get {
			return infoScript != null ? infoScript.currentStats.health : 0.0f;
		}
		set {
			if (!infoScript)
				return;

			infoScript.currentStats.health = value;
		}
	}

	public float MaxHealth {
		get {
			return infoScript != null ? infoScript.wrestlerData.Stats.health : 0.0f;
		}
	}

	void Awake() {
		infoScript = GetComponent<PlayerInfo>();
		animator = GetComponent<Animator>();
		uiScript = FindObjectOfType<FightUIManager>();
		camScript = FindObjectOfType<GameCam>();

		blockParticle = Database.Instance.GetParticle(0);
		hitParticle = Database.Instance.GetParticle(1);

		Hitbox[] hitboxes = GetComponentsInChildren<Hitbox>();
		foreach (Hitbox hitbox in hitboxes)
			hitbox.Init(this);
	}

	public void GetHit(float damage, Vector3 contactPoint) {		
		if (infoScript.dead)
			return;

		if (infoScript.currentState== WrestlerState.Lewato) {
			// Neutral block
			if (infoScript.currentAction == WrestlerAction.Neutral) {
				// Pool index 0 is the same index loaded into blockParticle; index 1 is the hit
				// particle.
				PoolManager.Instance.UseParticle(0, contactPoint);
				animator.SetTrigger("Block");
				SoundManager.Instance.PlaySFX("daan");
				return;
			}else if (infoScript.currentAction == WrestlerAction.Dodge) {
				return;
			}else if (infoScript.currentAction == WrestlerAction.Attack) {
				PoolManager.Instance.UseParticle(1, contactPoint);
				// Health is clamped at zero so the exact equality check below can detect a
				// knockout.
				Health -= damage;
				Health = Health < 0.0f ? 0.0f : Health;
				animator.SetTrigger("PunchHitKnockback");
				camScript.Shake();
				SoundManager.Instance.PlaySFX("punch");
			}

			if (Health == 0.0f) {
				animator.SetTrigger("SmashHitForward");
				animator.SetBool("Kneel", true);
				SoundManager.Instance.PlaySFX("daan");
				infoScript.dead = true;
				FightManager.Instance.EndRound(infoScript.playerNumber, WinType.Knockout);
			}

			// Reached after a landed hit, because blocks and dodges return early.
			uiScript.TrailPlayerHealth(infoScript.playerNumber, this);
		}else if (infoScript.currentState == WrestlerState.Roffo) {
			RoffoMode roffoMode = FightManager.Instance.roffoMode;
			if (roffoMode == RoffoMode.Prepare) {
				// Neutral block
				if (infoScript.currentAction == WrestlerAction.Neutral) {
					PoolManager.Instance.UseParticle(0, contactPoint);
					// Blocking in Prepare still passes on a sixth of the damage, and attacking
					// passes on a third. For example, 12 damage gives 2 or 4.
					float knockdownDamage = damage / 6.0f;
					FightManager.Instance.RoffoHit(knockdownDamage, infoScript.playerNumber);
					SoundManager.Instance.PlaySFX("daan");
				}else if (infoScript.currentAction == WrestlerAction.Attack) {
					PoolManager.Instance.UseParticle(1, contactPoint);
					float knockdownDamage = damage / 3.0f;
					FightManager.Instance.RoffoHit(knockdownDamage, infoScript.playerNumber);
					animator.SetTrigger("PunchHitRoffo");
					camScript.Shake();
					SoundManager.Instance.PlaySFX("punch");
				}
			}
		}
	}
}
