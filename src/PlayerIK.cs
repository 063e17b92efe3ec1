/*
 * Drives head and hand IK for one fighter during Unity's IK pass. In Lewato the head looks toward
 * lookTarget at half weight. In Roffo or Standby, both hands are pulled toward the hand points
 * while another Player-tagged collider is inside this trigger and no action is running. The
 * trigger callbacks below keep the near flag that gates this.
 */
using UnityEngine;

public class PlayerIK : MonoBehaviour {
	public bool near;
	public Transform lookTarget;
	public Animator animator;
	public PlayerInfo infoScript;
	public Transform leftHandPoint, rightHandPoint;

	void Awake() {
		animator = GetComponent<Animator>();
		infoScript = GetComponent<PlayerInfo>();
	}

	/// <summary>
	/// Any target may be left null, because each one is checked before use.
	/// </summary>
	public void Init(Transform leftHandPoint, Transform rightHandPoint, Transform lookTarget) {
		this.leftHandPoint = leftHandPoint;
		this.rightHandPoint = rightHandPoint;
		this.lookTarget = lookTarget;
	}

	void OnAnimatorIK(int layerIndex) {
		if (infoScript.currentState == WrestlerState.Lewato) {
			if (lookTarget) {
				animator.SetLookAtWeight(0.5f);
				animator.SetLookAtPosition(lookTarget.position);
			}
		}
		else if (infoScript.currentState == WrestlerState.Roffo || infoScript.currentState == WrestlerState.Standby) {
			if (near && infoScript.currentAction == WrestlerAction.Neutral) {
				if (leftHandPoint) {
					animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, 0.5f);
					animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, 0.5f);
					animator.SetIKPosition(AvatarIKGoal.LeftHand, leftHandPoint.position);
					animator.SetIKRotation(AvatarIKGoal.LeftHand, leftHandPoint.rotation);
				}
				
				if (rightHandPoint) {
					animator.SetIKPositionWeight(AvatarIKGoal.RightHand, 0.5f);
					animator.SetIKRotationWeight(AvatarIKGoal.RightHand, 0.5f);
					animator.SetIKPosition(AvatarIKGoal.RightHand, rightHandPoint.position);
					animator.SetIKRotation(AvatarIKGoal.RightHand, rightHandPoint.rotation);
				}
			}else {
				// A position weight of zero lets the hands follow the animation when there is no
				// contact or an action is running.
				animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, 0.0f);
				animator.SetIKPositionWeight(AvatarIKGoal.RightHand, 0.0f);
			}
		}
	}

	void OnTriggerStay(Collider other) {
		if (other.CompareTag("Player"))
			near = true;
	}

	void OnTriggerExit(Collider other) {
		if (other.CompareTag("Player"))
			near = false;
	}
}
