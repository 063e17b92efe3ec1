/*
 * Persistent singleton: the first instance is stored and kept across scene loads, and later ones
 * destroy their GameObject. Subclasses hook in through UponAwake and UponDestroy.
 */
using UnityEngine;

public abstract class Singleton<T> : SingletonBase<T> where T : Singleton<T> {
	protected Singleton() {}

	protected abstract void UponAwake();

	protected abstract void UponDestroy();
	
	public void Awake() {
		if (!applicationQuit) {
			lock (Lock) {
				if (instance == null) {
					instance = (T)this;
				}else if (instance != this) {
					Destroy(gameObject);
				}
				DontDestroyOnLoad(gameObject);
			}
		}
		UponAwake();
	}

	public void OnDestroy() {
		applicationQuit = true;				
		UponDestroy();
	}
}
