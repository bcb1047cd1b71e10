/*
 * Drives an On/Off switch: clicking flips isOn, updates the child label and animates the child
 * TweenPosition, forward toward to for Off and reverse toward from for On.
 */
using UnityEngine;
using System.Collections;

public class OnOffBtn : MonoBehaviour 
{
	private bool _isOn;
	private bool initialized = false;

	void Start()
	{
	    // Snaps the knob to its resting position without animating: from when on, to when off.
	    GetComponentInChildren<UILabel>().text = _isOn ? "On" : "Off";

		TweenPosition tp = GetComponentInChildren<TweenPosition>();
		if(_isOn)
			tp.value = tp.from;
		else
			tp.value = tp.to;
	}

	public bool isOn
	{
		get
		{
			return _isOn;
		}
		set
		{
			_isOn = value;

			StopCoroutine("OnOff");
			
			StartCoroutine(OnOff());

			GetComponentInChildren<UILabel>().text = _isOn ? "On" : "Off";
		}
	}
	
	IEnumerator OnOff()
	{
		bool started = false; 
		TweenPosition tp = GetComponentInChildren<TweenPosition>();
		while(true)
		{
			if(!started)
			{
				if(!_isOn)
					tp.PlayForward();
				else
					tp.PlayReverse();
				started = true;
			}
			// will be true on 2nd time of call
			else if(!tp.enabled)
			{
				break;
			}

			yield return 0;
		}
	}
	
	void OnClick()
	{
		isOn = !isOn;
	}
}
