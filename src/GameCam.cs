/*
 * Eases the camera to initialPoint, then tracks focusPoint's x at initialPoint's height and z; the
 * public methods fire animator triggers.
 */
using UnityEngine;

public class GameCam : MonoBehaviour
{
	// Move up to given location
	public Transform initialPoint;
	public float initialSpeed;
	// Then follow the focus point
	public Transform focusPoint;
	public float focusSpeed;
	bool inPoint;
	public Animator animator;

	void Awake () 
	{
		animator = GetComponent<Animator> ();
	}

	void LateUpdate()
	{
		if (!initialPoint)
			return;

		if (inPoint == false)
		{
			// Unity's Vector3 equality is approximate, so the Lerp below, which never quite
			// arrives, can still end this phase.
			if (initialPoint.position == transform.position)
				inPoint = true;

			// With t = initialSpeed * deltaTime, say 2 * 0.02 = 0.04, each frame covers 4% of the
			// remaining gap.
			transform.position = Vector3.Lerp (transform.position, initialPoint.position, initialSpeed * Time.deltaTime);
			transform.rotation = Quaternion.Lerp (transform.rotation, initialPoint.rotation, initialSpeed * Time.deltaTime);
		}
		else
		{
			// Keeps the current z so only x and y move here, at most focusSpeed * deltaTime units
			// per frame.
			transform.position = Vector3.MoveTowards (transform.position, new Vector3 (focusPoint.position.x, initialPoint.position.y, transform.position.z), focusSpeed * Time.deltaTime);
			if (transform.position.z != initialPoint.position.z)
				transform.position = Vector3.Lerp (transform.position, new Vector3 (transform.position.x, transform.position.y, initialPoint.position.z), focusSpeed * Time.deltaTime);
		}
	}

	public void Shake ()
	{
		// Trigger a shake
		animator.SetTrigger ("Shake");
	}

	public void Zoom ()
	{
		// Trigger a zoom
		animator.SetTrigger ("Zoom");
	}

	public void AnnounceZoom ()
	{
		// Trigger an announce zoom
		animator.SetTrigger ("Announce");
	}
}
