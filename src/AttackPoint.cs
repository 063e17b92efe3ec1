/*
 * Reports whether an attack is running, its hitbox type, its damage and its duration. It answers
 * for whichever attack script registered it, so a Hitbox can query player and AI attacks the same
 * way.
 */
using UnityEngine;

public class AttackPoint : MonoBehaviour {
	/// <summary>
	/// Typed as Object so either a PlayerAttack or an AttackState can register here; any other type
	/// makes every query return false or zero.
	/// </summary>
	public Object attackScript;

	public void Init(Object attackScript) {
		this.attackScript = attackScript;
	}

	public bool IsAttacking() {
		if (attackScript as PlayerAttack) {
			PlayerAttack play = attackScript as PlayerAttack;
			return play.attacking;
		}else if (attackScript as AttackState) {
			AttackState ai = attackScript as AttackState;
			return ai.attacking;
		}
		return false;
	}

	public bool HitMatch(HitboxType hitboxType) {
		if (attackScript as PlayerAttack) {
			PlayerInfo info = (attackScript as PlayerAttack).GetComponent<PlayerInfo>();
			return info.attackType == hitboxType;
		}else if (attackScript as AttackState) {
			AIBrain brain = (attackScript as AttackState).brainScript;
			return brain.attackType == hitboxType;
		}
		return false;
	}

	public float AttackDamage() {
		if (attackScript as PlayerAttack) {
			PlayerAttack play = attackScript as PlayerAttack;
			return play.AttackDamage;
		}else if (attackScript as AttackState) {
			AttackState ai = attackScript as AttackState;
			return ai.AttackDamage;
		}
		return 0.0f;
	}

	/// <summary>
	/// Returns the full length of the current animator clip with no one-second cap, so the Hitbox
	/// that was struck stays locked for the whole clip.
	/// </summary>
	public float AttackDuration() {
		if (!attackScript)
			return 0.0f;
		
		if (attackScript as PlayerAttack) {
			PlayerAttack play = attackScript as PlayerAttack;
			return play.CurrentClipTime;
		}else if (attackScript as AttackState) {
			AttackState ai = attackScript as AttackState;
			return ai.CurrentClipTime;
		}
		return 0.0f;
	}
}
