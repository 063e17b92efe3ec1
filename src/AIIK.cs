/*
 * Drives the wrestler's look-at and hand IK from the brain's current state. Awake takes the
 * Animator and AIBrain from the same object, and Init supplies the hand and look targets. The
 * trigger callbacks keep near in step with whether a Player-tagged collider overlaps. OnAnimatorIK
 * reads near on each IK pass to pin both hands to their targets.
 */
using UnityEngine;

public class AIIK : MonoBehaviour
{
	/// <summary>
	/// Set by the trigger callbacks below. It is true while a Player-tagged collider stays inside
	/// this object's trigger.
	/// </summary>
	public bool near;
	public Transform lookTarget;
	public Animator animator;
	public AIBrain brainScript;
	public Transform leftHandPoint;
	public Transform rightHandPoint;

	void Awake()
	{ 
		animator = GetComponent<Animator>();
		brainScript = GetComponent<AIBrain>();
	}

	public void Init(Transform leftHandPoint, Transform rightHandPoint, Transform lookTarget)
	{
		this.leftHandPoint = leftHandPoint;
		this.rightHandPoint = rightHandPoint;
		this.lookTarget = lookTarget;
	}
	
	void OnAnimatorIK(int layerIndex)
	{
		if (brainScript.currentState == WrestlerState.Lewato)
		{
			if (lookTarget)
			{
				animator.SetLookAtWeight(.5f);
				animator.SetLookAtPosition(lookTarget.position);
			}
		}

		if (brainScript.currentState == WrestlerState.Roffo 
		    || brainScript.currentState == WrestlerState.Standby)
		{
			if (near && brainScript.currentAction == WrestlerAction.Neutral)
			{
				if (leftHandPoint)
				{
					animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, 1);
					animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, 1);
					animator.SetIKPosition(AvatarIKGoal.LeftHand, leftHandPoint.position);
					animator.SetIKRotation(AvatarIKGoal.LeftHand, leftHandPoint.rotation);
				}
				
				if (rightHandPoint)
				{
					animator.SetIKPositionWeight(AvatarIKGoal.RightHand, 1);
					animator.SetIKRotationWeight(AvatarIKGoal.RightHand, 1);
					animator.SetIKPosition(AvatarIKGoal.RightHand, rightHandPoint.position);
					animator.SetIKRotation(AvatarIKGoal.RightHand, rightHandPoint.rotation);
				}
			}
			else
			{
				animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, 0);
				animator.SetIKPositionWeight(AvatarIKGoal.RightHand, 0);
			}
		}
	}

	void OnTriggerStay(Collider other)
	{
		if (other.CompareTag("Player"))
		{
			near = true;
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (other.CompareTag("Player"))
		{
			near = false;
		}
	}
}
