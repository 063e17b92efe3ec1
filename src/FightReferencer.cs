/*
 * Exposes two scene transforms named as the first and second player spots.
 */
using UnityEngine;

public class FightReferencer : MonoBehaviour {
	public Transform firstPlayerSpot, secondPlayerSpot;
}
