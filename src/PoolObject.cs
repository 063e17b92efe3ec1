/*
 * Stores an integer id, given through Init, for a pooled object.
 */
using UnityEngine;

public class PoolObject : MonoBehaviour {
	public int id;

	public void Init(int id) {
		this.id = id;
	}
}
