/*
 * Keeps this object at the midpoint between the two fighters. It updates in LateUpdate, so it
 * follows their positions after each frame's movement.
 */
using UnityEngine;

public class FocusTargetGroup : MonoBehaviour {
	public Transform firstTarget;
	public Transform secondTarget;
	
	void Start () {
		firstTarget = FightManager.Instance.firstPlayer.transform;
		secondTarget = FightManager.Instance.secondPlayer.transform;
	}
	
	void LateUpdate () {
		if (!firstTarget || !secondTarget)
			return;
		
		transform.position = Vector3.Lerp(firstTarget.position, secondTarget.position, 0.5f);
	}
}
