/*
 * Handles hits on one body zone. When an active attack point of the matching hitbox type stays
 * inside this trigger, its damage goes to the registered PlayerHit or HitState.
 */
using UnityEngine;

public class Hitbox : MonoBehaviour {
	public HitboxType hitboxType;
	public Object hitScript;
	/// <summary>
	/// Set after a hit and cleared by SameHit once the attack's clip length has passed, so a swing
	/// that stays in contact counts once. For example, a 0.8 s clip blocks further hits for 0.8 s.
	/// </summary>
	public bool lastAttacking;
	public AttackPoint lastAttack;

	public void Init(Object hitScript) {
		this.hitScript = hitScript;
	}

	void OnTriggerStay(Collider other) {
		if (!hitScript)
			return;
		
		// Check if attacking
		if (lastAttacking)
			return;
		
		if (other.CompareTag("AttackPoint")) {
			AttackPoint ap = other.GetComponent<AttackPoint>();
			
			// Check type of attack
			if (ap.IsAttacking()) {
				if (ap.HitMatch(this.hitboxType)) {
					Vector3 contactPoint = ap.transform.position;
					
					if (hitScript as PlayerHit) {
						PlayerHit dude = hitScript as PlayerHit;
						dude.GetHit(ap.AttackDamage(), contactPoint);
					}else if (hitScript as HitState) {
						HitState ai = hitScript as HitState;
						ai.GetHit(ap.AttackDamage(), contactPoint);
					}

					lastAttack = ap;
					lastAttacking = true;
					Invoke("SameHit", ap.AttackDuration());
				}
			}
		}
	}

	void SameHit() {
		lastAttacking = false;
	}
}
