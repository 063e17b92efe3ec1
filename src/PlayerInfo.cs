/*
 * Holds one fighter's shared runtime state, which the attack, hit, move, state and IK scripts read
 * and write.
 */
using UnityEngine;

public class PlayerInfo : MonoBehaviour {
	public Wrestler wrestlerData;
	public WrestlerStats currentStats;
	public WrestlerState currentState;
	public RoffoMode currentRoffo;
	public MoveDirection moveDirection;
	public WrestlerAction currentAction;
	public HitboxType attackType;
	public DirectionType attackDirection;
	public PlayerNumber playerNumber;
	public bool dead;
	public GameObject opponent;
	public int layer;

	void Awake() {
		// Starting on Left makes the first punch a left one.
		attackDirection = DirectionType.Left;
	}

	/// <summary>
	/// Copies the base stats into a new currentStats so that damage and stamina use leave
	/// wrestlerData untouched. The player number's enum value becomes the layer for the fighter and
	/// all its children, inactive ones included.
	/// </summary>
	public void Init(Wrestler wrestlerData, PlayerNumber playerNumber, GameObject opponent) {
		this.wrestlerData = wrestlerData;
		this.playerNumber = playerNumber;
		this.opponent = opponent;

		this.layer = (int)playerNumber;

		currentStats = new WrestlerStats();
		currentStats.health = wrestlerData.Stats.health;
		currentStats.power = wrestlerData.Stats.power;
		currentStats.speed = wrestlerData.Stats.speed;
		currentStats.stamina = wrestlerData.Stats.stamina;

		gameObject.layer = layer;
		foreach (Transform trans in GetComponentsInChildren<Transform>(true)) {
			trans.gameObject.layer = layer;
		}
	}
}
