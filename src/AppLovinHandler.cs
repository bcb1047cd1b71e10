/*
 * Keeps its object alive across scene loads and sets three PlayerPrefs integers to zero on wake.
 * It then loads scene index 1 one second after Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AppLovinHandler : MonoBehaviour {
	
	public static AppLovinHandler manager;
	// Use this for initialization
	void Awake () {
		manager = this;
		DontDestroyOnLoad (gameObject);
		PlayerPrefs.SetInt ("addisplay", 0);
		PlayerPrefs.SetInt ("AdShow", 0);
		PlayerPrefs.SetInt ("showAd", 0);

	}
	void Start(){
		StartCoroutine ("Loadlevel");
	}

	IEnumerator Loadlevel(){
		yield return new WaitForSeconds(1);

		Application.LoadLevel (1);
	}

}
