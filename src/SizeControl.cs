/*
 * Sets the UIRoot manual height each frame so the 1536-wide reference always fits, growing it on
 * screens narrower than 1536x2458.
 */
using UnityEngine;

public class SizeControl : MonoBehaviour 
{
	// Use this for initialization
	void Start() 
	{
		float defaultRatio = (float) GameData.normalWidth / (float) GameData.normalHeight;
		float ratio = (float) Screen.width / (float) Screen.height;
		
		float height = GameData.normalHeight;
		// Example: 1080x2400 gives ratio 0.45 against about 0.625, so height becomes about 3413.
		if(ratio < defaultRatio)
			height *= defaultRatio / ratio;
		
		GetComponent<UIRoot>().manualHeight = (int) height;
	}
	
	// Update is called once per frame
	void Update()
	{
		float defaultRatio = (float) GameData.normalWidth / (float) GameData.normalHeight;
		float ratio = (float) Screen.width / (float) Screen.height;
		
		float height = GameData.normalHeight;
		if(ratio < defaultRatio)
			height *= defaultRatio / ratio;
		
		GetComponent<UIRoot>().manualHeight = (int) height;
	}
}
