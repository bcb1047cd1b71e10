// Stand-in for the NGUI interface library: the widgets, tweens and helpers the game touches, kept as
// their state; nothing is drawn.
using System;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public int width;
	public int height;
}

public class UISprite : UIWidget
{
}

public class UILabel : UIWidget
{
	public string text;
}

public class UISlider : MonoBehaviour
{
	public float value;
}

public class UIButton : MonoBehaviour
{
	public GameObject tweenTarget;
}

public class UIRoot : MonoBehaviour
{
	public int manualHeight;
}

public class UICenterOnChild : MonoBehaviour
{
	public GameObject centeredObject;

	/// <summary>
	/// Moves this panel so that the child stands at its centre.
	/// </summary>
	public void CenterOn(Transform target)
	{
		centeredObject = target.gameObject;
		transform.localPosition = default(Vector3) - target.localPosition;
	}
}

public class UIDragObject
{
	public enum DragEffect { Momentum, MomentumAndSpring }
}

public class UIDraggableCamera : MonoBehaviour
{
	public UIDragObject.DragEffect dragEffect = UIDragObject.DragEffect.MomentumAndSpring;

	/// <summary>
	/// The stand-in keeps no momentum or spring, so a press has nothing to stop or release.
	/// </summary>
	public void Press(bool isPressed)
	{
	}

	/// <summary>
	/// Moves the camera against the finger, so the content follows it.
	/// </summary>
	public void Drag(Vector2 delta)
	{
		transform.localPosition = transform.localPosition - new Vector3(delta.x, delta.y);
	}
}

/// <summary>
/// Moves its value from "from" (factor 0) to "to" (factor 1) over duration seconds while enabled, then
/// disables itself.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	public Vector3 from;
	public Vector3 to;
	public float duration = 1f;
	float factor;
	int direction = 1;

	public void PlayForward()
	{
		direction = 1;
		enabled = true;
	}

	public void PlayReverse()
	{
		direction = -1;
		enabled = true;
	}

	void Update()
	{
		factor = Mathf.Clamp(factor + direction * Time.deltaTime / duration, 0, 1);
		Apply(from + (to - from) * factor);
		if (factor == (direction > 0 ? 1 : 0)) enabled = false;
	}

	protected abstract void Apply(Vector3 value);
}

public class TweenPosition : UITweener
{
	public Vector3 value
	{
		get { return transform.localPosition; }
		set { transform.localPosition = value; }
	}

	protected override void Apply(Vector3 value)
	{
		this.value = value;
	}
}

public class TweenScale : UITweener
{
	protected override void Apply(Vector3 value)
	{
		transform.localScale = value;
	}
}

public static class NGUITools
{
	public static float soundVolume = 1f;

	public static bool GetActive(GameObject go)
	{
		return go && go.activeInHierarchy;
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T found = t.GetComponent<T>();
			if (found != null) return found;
		}
		return null;
	}
}

public static class NGUIDebug
{
	public static void Log(params object[] objs)
	{
		Console.WriteLine("[log] " + string.Join(" ", objs));
	}
}
