using UnityEngine;

public class AppLovinListener : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Kept alive across scene loads.
		DontDestroyOnLoad (gameObject);
	}
}
