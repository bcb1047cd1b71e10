/*
 * Splits touch input between camera dragging and two-finger zoom. Objects marked notifier forward
 * OnPress and OnDrag to notifyTarget; the target counts pressed fingers, passes press and drag to
 * the UIDraggableCamera while one finger is down, and in Update scales the board by the change in
 * distance between two touches.
 */
using UnityEngine;

public class PinchZoom : MonoBehaviour
{
	public bool notifier = false;
	public PinchZoom notifyTarget;

	public UIDraggableCamera draggableCamera;

	// transform that should be zoomed
	public Transform zoomTarget;

	/// <summary>
	/// Fingers currently down as counted by OnPress; clamped at zero on release and cleared by
	/// ResetData.
	/// </summary>
	private int pressCount = 0;
		
	void Awake ()
	{
		if (draggableCamera == null) draggableCamera = NGUITools.FindInParents<UIDraggableCamera>(gameObject);

		pressCount = 0;
	}

	private void Press (bool isPressed)
	{
		if (enabled && NGUITools.GetActive(gameObject) && draggableCamera != null)
			draggableCamera.Press(isPressed);
	}

	private void Drag (Vector2 delta)
	{
		if (enabled && NGUITools.GetActive(gameObject) && draggableCamera != null)
			draggableCamera.Drag(delta);
	}

	Vector2 prevPos1 = Vector2.zero;
	Vector2 prevPos2 = Vector2.zero;

	void Update()
	{
		if(!notifier && GameData.inst.pinchZoomOn && pressCount == 2 && Input.touchCount == 2)
		{
			Touch t1 = Input.touches[0];
			Touch t2 = Input.touches[1];
			
			Vector2 t1p = t1.position;
			Vector2 t2p = t2.position;
			
			// A zero previous position marks the first pinch frame, giving a ratio of 1; later,
			// fingers moving from 200 to 220 pixels apart zoom by 1.1.
			Vector2 pt1p = prevPos1 == Vector2.zero ? t1p : prevPos1;
			Vector2 pt2p = prevPos2 == Vector2.zero ? t2p : prevPos2;
			
			float dist = Vector2.Distance(t1p, t2p);
			float pdist = Vector2.Distance(pt1p, pt2p);
			
			Board.inst.Zoom(dist / pdist);
			
			prevPos1 = t1p;
			prevPos2 = t2p;
		}
		else
		{
			prevPos1 = Vector2.zero;
			prevPos2 = Vector2.zero;
		}
	}

	void OnPress (bool isPressed)
	{
		if(notifier)
		{
			notifyTarget.SendMessage("OnPress", isPressed);
			return;
		}

		if (isPressed)
		{
			++pressCount;

			// With pinch zoom off every press reaches the camera; with it on only the first finger
			// does.
			if(!GameData.inst.pinchZoomOn || pressCount == 1)
				Press(isPressed);
		}
		else
		{
			--pressCount;

			if(pressCount < 0) pressCount = 0;

			if(!GameData.inst.pinchZoomOn || pressCount == 0)
				Press(isPressed);

			if(GameData.inst.pinchZoomOn && pressCount == 1)
			{
				Press(true); Press(false); // refresh state
			}
		}
	}

	void OnDrag (Vector2 delta)
	{
		if(notifier)
		{
			notifyTarget.SendMessage("OnDrag", delta);
			return;
		}

		if(!GameData.inst.pinchZoomOn || pressCount == 1)
			Drag(delta);
	}

	void OnGUI ()
	{
	}

	public void ResetData()
	{
		pressCount = 0;
	}
}
