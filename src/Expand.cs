/*
 * Shows and hides its object through a TweenScale: expanding plays the tween in reverse, and
 * collapsing plays it forward. Update detects when the tween stops, deactivates a collapsed
 * object, and hides exceptObjects while the tween runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class Expand : MonoBehaviour {

    public List<GameObject> exceptObjects = new List<GameObject>();

    public bool expaned
    {
        get { return _expanded; }
        set
        {
            if (_expanded == value) return;
            _expanded = value;

            gameObject.SetActive(true);
            // Activating first keeps the object visible while the collapse plays.
            if (_expanded) tw.PlayReverse();
            else tw.PlayForward();
        }
    }

    public bool collapsed
    {
        get { return !_expanded; }
        // This setter writes the field directly, so no tween plays.
        set { _expanded = !value; }
    }

    public void Toggle()
    {
        expaned = collapsed;
    }

    private bool _expanded = true;
    private bool tweenState = false;

    private TweenScale tw = null;

	// Use this for initialization
	void Awake () {
        tw = GetComponent<TweenScale>();
        _expanded = true;
        tweenState = tw.enabled;
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (tweenState != tw.enabled)
        {
            tweenState = tw.enabled;
            if (!tweenState && !expaned) gameObject.SetActive(false);

            // exceptObjects are inactive while the tween runs and active once it stops.
            foreach (var obj in exceptObjects) obj.SetActive(!tweenState);
        }
        
        if (!expaned && !tw.enabled && gameObject.activeSelf) gameObject.SetActive(false);
    }
}
