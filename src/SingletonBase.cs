/*
 * Statics here exist once per closed generic type, so each T has its own instance, lock and quit
 * flag.
 */
using UnityEngine;

public abstract class SingletonBase<T> : MonoBehaviour where T : MonoBehaviour {
	protected static T instance;
	protected static object Lock = new object();
	protected static bool applicationQuit = false;

	public static T Instance {
		get {
			return instance;
		}
	}

	public static bool Null {
		get {
			return Instance == null;
		}
	}
}
