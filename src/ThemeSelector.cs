/*
 * Maps a theme index to the centered child of a UICenterOnChild and back.
 */
using UnityEngine;
using System.Collections.Generic;


public class ThemeSelector : MonoBehaviour 
{
	UICenterOnChild centerOn;

	public List<UIWidget> themes = new List<UIWidget>();
	int _themeIdx = 0;

	void Awake()
	{
		centerOn = GetComponentsInChildren<UICenterOnChild>(true)[0];
	}

	public int themeIdx
	{
		get
		{
			for(int i = 0; i < themes.Count; ++i)
			{
				if(centerOn.centeredObject == themes[i].gameObject)
					return i;
			}

			// Returns -1 while no listed theme is centered.
			return -1;
		}
		set
		{
			_themeIdx = value;
			centerOn.CenterOn(themes[_themeIdx].transform);
		}
	}
}
