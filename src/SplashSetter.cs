/*
 * Holds four splash textures set in the Inspector; Awake does nothing.
 */
using UnityEngine;

public class SplashSetter : MonoBehaviour {

	public Texture2D Iphone4_Splash;
	public Texture2D Iphone5_Splash;
	public Texture2D Ipad_Splash;
	public Texture2D IpadHD_Splash;

	void Awake()
	{
	}
}
