/*
 * Scene-bound singleton: each Awake overwrites instance, so the latest object wins, and nothing is
 * kept across scene loads.
 */
using UnityEngine;

public abstract class SingletonTemp<T> : SingletonBase<T> where T : SingletonTemp<T> {
	protected SingletonTemp() {}

	protected abstract void UponAwake();

	protected abstract void UponDestroy();
	
	public void Awake() {
		instance = (T)this;
		UponAwake();
	}

	public void OnDestroy() {
		applicationQuit = true;				
		UponDestroy();
	}
}
