/*
 * Gives each MonoBehaviour type T one instance, found in the scene or else created on first
 * access; later duplicates destroy themselves, and the first survives scene loads.
 */
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour {
	private static T _instance;

	public static T Instance {
		get {
			if (_instance == null) {
				_instance = (T)FindObjectOfType(typeof(T));
			}

			if (_instance == null) {
				var t = typeof(T);
				var obj = new GameObject(t.ToString(), t);
				_instance = obj.GetComponent<T>();
			}

			if (_instance == null) {
				Debug.LogError(typeof(T) + "is nothing");
			}

			return _instance;
		}
	}

	protected virtual void Awake() {
		if (this != Instance) {
			Destroy(gameObject);
			return;
		}

		DontDestroyOnLoad(gameObject);
	}
}
