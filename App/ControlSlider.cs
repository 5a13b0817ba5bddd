/*
 * Vertical slider built from child sprites named "thumb" and "track". A press that starts on the
 * thumb runs coHandleButtonPress, which each frame maps the cursor into the thumb parent's local
 * space, clamps y to [minPos, maxPos] and sets sliderValue to the 0–1 fraction, raising
 * SliderChangeEvent. Release raises SliderFinishedEvent. Setting sliderValue moves the thumb to
 * the matching y. Presses are not started while UIManager.inst.ignoreTouches is set, and a press
 * in progress ends when it becomes set.
 */
using System.Collections;
using UnityEngine;

public class ControlSlider : ControlBase {
	public delegate void SliderHandlerDelegate(ControlSlider source);

	/// <summary>
	/// Blocks new presses while one is tracked, so only one finger drives the thumb.
	/// </summary>
	protected bool buttonDown = false;
	protected tk2dBaseSprite thumb;
	protected tk2dBaseSprite track;
	/// <summary>
	/// Thumb sprite size taken in OnEnable; hitTest scales it by the thumb's lossyScale.
	/// </summary>
	protected Vector2 hitBoxSize;
	/// <summary>
	/// Local y range of the thumb: value 0 sits at minPos and 1 at maxPos.
	/// </summary>
	public float minPos, maxPos;
	private float _sliderValue = 0.0f;
    public float sliderValue {
        get { return _sliderValue; }
        set {
        	_sliderValue = value;
        	UpdateSlider();
        }
    }

    public event SliderHandlerDelegate SliderChangeEvent;
    public event SliderHandlerDelegate SliderFinishedEvent;

	private void OnEnable() {
		// A press coroutine stopped by disabling never clears buttonDown, so it is reset here.
		buttonDown = false;
        thumb = transform.FindChild("thumb").GetComponent<tk2dBaseSprite>();
        track = transform.FindChild("track").GetComponent<tk2dBaseSprite>();
        thumb.renderer.enabled = true;
        track.renderer.enabled = true;
        hitBoxSize = UIManager.SpriteSize(thumb);
	}

	private void OnDisable() {
	}

	protected override void Start() {
		base.Start();
	}

	private void Update() {
		if (buttonDown) {
			return;
		}
		if (UIManager.inst.ignoreTouches) {
			return;
		}
		if (Input.multiTouchEnabled) {
			for (int i = 0; i < Input.touchCount; i++) {
				Touch touch = Input.GetTouch(i);
				if (touch.phase == TouchPhase.Began) {
					if (hitTest(touch.position)) {
						StartCoroutine(coHandleButtonPress(touch.fingerId));
					}
				}
			}
		} else {
			if (Input.GetMouseButtonDown(0) && hitTest(Input.mousePosition)) {
				StartCoroutine(coHandleButtonPress(-1));
			}
		}
	}

	/// <summary>
	/// The hit box follows the thumb's current position, so the press has to start on the thumb
	/// itself, not on the track.
	/// </summary>
	private bool hitTest(Vector3 pos) {
		Vector3 worldPos = viewCamera.ScreenToWorldPoint(pos);
		Vector3 p = thumb.transform.position;
		Vector2 size = hitBoxSize;
		size.x *= thumb.transform.lossyScale.x;
		size.y *= thumb.transform.lossyScale.y;
		float halfx = size.x / 2;
		float halfy = size.y / 2;
		Vector2 p0 = new Vector2(p.x - halfx, p.y + halfy);
		Vector2 p1 = new Vector2(p.x + halfx, p.y - halfy);
		if (worldPos.x >= p0.x && worldPos.x <= p1.x && worldPos.y <= p0.y && worldPos.y >= p1.y) {
			return true;
		} else {
			return false;
		}
	}

	private IEnumerator coHandleButtonPress(int fingerId) {
		buttonDown = true;
		for (;;) {
			Vector3 cursorPosition = Vector3.zero;
			bool cursorActive = true;
			if (UIManager.inst.ignoreTouches) {
				// A scroller claiming the drag ends the press; SliderFinishedEvent still fires.
				break;
			}
			if (Input.multiTouchEnabled) {
				bool found = false;
				for (int i = 0; i < Input.touchCount; i++) {
					Touch touch = Input.GetTouch(i);
					if (touch.fingerId == fingerId) {
						if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
							// Leaves only the for loop; found stays false, so the press ends.
							break;
						} else {
							cursorPosition = touch.position;
							found = true;
						}
					}
				}
				if (!found)
					cursorActive = false;
			} else {
				if (!Input.GetMouseButton(0))
					cursorActive = false;
				cursorPosition = Input.mousePosition;
			}
			if (!cursorActive) {
				break;
			}
			Vector3 localPos = viewCamera.ScreenToWorldPoint(cursorPosition);
			localPos = thumb.transform.parent.InverseTransformPoint(localPos);
			localPos.x = thumb.transform.localPosition.x;
			localPos.z = thumb.transform.localPosition.z;
			// For example, minPos -50, maxPos 50 and y 25 give a value of 0.75.
			if (localPos.y < minPos)
				localPos.y = minPos;
			else if (localPos.y > maxPos)
				localPos.y = maxPos;
			// The setter also runs UpdateSlider, which puts the thumb at the clamped y.
			sliderValue = (localPos.y - minPos) / (maxPos - minPos);
			if (SliderChangeEvent != null) {
				SliderChangeEvent(this);
			}
			yield return 0;
		}
		buttonDown = false;
		if (SliderFinishedEvent != null) {
			SliderFinishedEvent(this);
		}
	}

	private void UpdateSlider() {
		Vector3 v = thumb.transform.localPosition;
		// This is the inverse of the press mapping: 0.75 gives -50 + 100 × 0.75 = 25. The value is
		// not clamped here.
		v.y = minPos + (maxPos - minPos) * _sliderValue;
		thumb.transform.localPosition = v;
	}
}
