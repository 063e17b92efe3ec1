/*
 * Moves one fighter along its forward axis, using the horizontal input or the held forward and
 * backward buttons, and regenerates or drains stamina each frame. Movement stops during any action
 * and in Standby. MoveForward and MoveBackward set the button flags that ramp forwardValue.
 */
using UnityEngine;

public class PlayerMove : MonoBehaviour {
	public float forward;
	/// <summary>
	/// Ramps by 0.1 per frame toward +1 or -1 while a button is held, so five frames of holding
	/// forward give 0.5. When it is nonzero it replaces the axis input.
	/// </summary>
	public float forwardValue;
	[SerializeField] private bool moveForward;
	[SerializeField] private bool moveBackward;
	[SerializeField] private Animator animator;
	[SerializeField] private CharacterController controller;
	[SerializeField] private PlayerInfo infoScript;

	public float Stamina {
		get {
			return infoScript != null ? infoScript.currentStats.stamina : 0.0f;
		}
		set {
			if (!infoScript)
				return;

			infoScript.currentStats.stamina = value;
		}
	}

	public float MaxStamina {
		get {
			return infoScript != null ? infoScript.wrestlerData.Stats.stamina : 0.0f;
		}
	}

	void Start() {
		animator = GetComponent<Animator>();
		controller = GetComponent<CharacterController>();
		infoScript = GetComponent<PlayerInfo>();
	}

	void Update() {
		// Jangan bisa gerak
		if (infoScript.currentAction != WrestlerAction.Neutral || infoScript.currentState == WrestlerState.Standby) {
			forward = 0.0f;
			return;
		}
		
		forward = Input.GetAxis("Horizontal");
		if (moveForward) {
			forwardValue += 0.1f;
			forwardValue = forwardValue > 1.0f ? 1.0f : forwardValue;
		}else if (moveBackward) {
			forwardValue -= 0.1f;
			forwardValue = forwardValue < -1.0f ? -1.0f : forwardValue;
		}
		forward = forwardValue != 0.0f ? forwardValue : forward;

		if (infoScript.currentState == WrestlerState.Lewato && forward != 0.0f) {
			controller.Move(transform.forward * forward * Time.smoothDeltaTime);
		}else if (infoScript.currentState == WrestlerState.Roffo && FightManager.Instance.roffoMode == RoffoMode.Prepare) {
			controller.Move(transform.forward * 4.0f * Time.smoothDeltaTime);
		}

		// Expend stamina
		if (forward == 0.0f)
			ExpendStamina(0.03f);
		else
			ExpendStamina(-0.06f);
	}

	void LateUpdate() {
		// Keeps fighters on the z=0 plane.
		if (transform.position.z != 0.0f) {
			transform.position = new Vector3(transform.position.x, transform.position.y, 0.0f);
		}
	}

	/// <summary>
	/// Releasing resets forwardValue to zero, but pressing does not, so switching over from
	/// backward keeps the current value and ramps from there.
	/// </summary>
	public void MoveForward(bool forward) {
		if (forward) {
			moveBackward = false;
			infoScript.moveDirection = MoveDirection.Forward;
		}else {
			forwardValue = 0.0f;
			infoScript.moveDirection = MoveDirection.None;
		}
		
		moveForward = forward;
	}

	public void MoveBackward(bool backward) {
		if (backward) {
			moveForward = false;
			infoScript.moveDirection = MoveDirection.Backward;
		}else {
			forwardValue = 0.0f;
			infoScript.moveDirection = MoveDirection.None;
		}
		
		moveBackward = backward;
	}

	void ExpendStamina(float amount) {
		Stamina += amount;
		Stamina = Stamina < 0.0f ? 0.0f : Stamina;
		Stamina = Stamina > MaxStamina ? MaxStamina : Stamina;
	}
}
