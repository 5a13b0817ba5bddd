/*
 * Implements a vertically dragged scroll view. Update starts coHandleTouch for a press that lands
 * in the hit box, and coHandleTouch moves the content by the cursor's vertical world movement each
 * frame. On release it adds a velocity fling, clamps the target into [0, contentLength -
 * visibleAreaLength] and animates there with coScrollToOffset. Every offset change passes through
 * updateScrollOffset, which moves the content and the thumb and raises EventScrollOffsetDidChange.
 * A drag that leaves the tap region sets UIManager.inst.ignoreTouches so that other controls stop
 * reacting.
 */
using System.Collections;
using UnityEngine;

public class ControlScroller : ControlBase, ControlHitBoxFilter {
	private const float kMinVelocityX = 70f;
	/// <summary>
	/// Squared world-space distance: moving more than 5 units from the press point turns a tap into
	/// a scroll.
	/// </summary>
	private const float kTouchSlopSquare = 25f;

	public Transform content;
	/// <summary>
	/// Local y of the top edge of the visible area; both masks are placed relative to it.
	/// </summary>
	public float contentOrigin;
	/// <summary>
	/// Together with visibleAreaLength this sets the scroll range and the thumb size in Layout.
	/// </summary>
	public float contentLength;
	public float visibleAreaLength;
	/// <summary>
	/// Box size and centre in local units, multiplied by lossyScale in HitTest.
	/// </summary>
	public Vector2 hitBox;
	public Vector2 hitBoxCenter;
	public UISlicedSprite scrollBar;
	public UISlicedSprite scrollThumb;
	public tk2dSprite topMask;
	public tk2dSprite bottomMask;

	/// <summary>
	/// Local y of the content; 0 shows its start, and larger values move the content up.
	/// </summary>
	private float _scrollOffset = 0.0f;
	private bool _alwaysInTapRegion;
	/// <summary>
	/// Target read by coScrollToOffset; it must be set before the coroutine is started by name.
	/// </summary>
	private float _scrollToOffset;

    public float scrollOffset {
        get { return _scrollOffset; }
        set {
		// Stops a running settle animation so a direct assignment wins; coScrollToOffset writes
		// the field instead, so it does not stop itself.
		StopCoroutine("coScrollToOffset");
        	_scrollOffset = value;
		updateScrollOffset();
        }
    }

	public delegate void OnScrollOffset(float offset);
	public event OnScrollOffset EventScrollOffsetDidChange;

	protected override void Start() {
		base.Start();
		Layout();
	}

	/// <summary>
	/// The masks sit just outside the visible band at z -5. The thumb height is the bar height
	/// times visible/content, capped at 1. For example, visible 100, content 400 and bar 200 give a
	/// thumb of 50. Call this again after changing either length.
	/// </summary>
	public void Layout() {
		Vector2 topMaskSize = UIManager.SpriteSize(topMask);
		topMask.transform.position =
			this.transform.TransformPoint(new Vector3(0, contentOrigin + topMaskSize.y / 2.0f, -5));
		Vector2 bottomMaskSize = UIManager.SpriteSize(bottomMask);
		bottomMask.transform.position =
			this.transform.TransformPoint(new Vector3(0, contentOrigin - visibleAreaLength - bottomMaskSize.y / 2.0f, -5));
		float f = visibleAreaLength / contentLength;
		if (f > 1.0f)
			f = 1.0f;
		Vector2 size = scrollThumb.dimensions;
		size.y = scrollBar.dimensions.y * f;
		scrollThumb.dimensions = size;
		updateScrollOffset();
	}

	/// <summary>
	/// Every touch that begins this frame gets its own tracking coroutine; the mouse is checked
	/// only when there are no touches.
	/// </summary>
	private void Update() {
		if (!isDisabled) {
			if (Input.touchCount > 0) {
				foreach (Touch touch in Input.touches) {
					if (touch.phase == TouchPhase.Began)
						StartTouch(touch.fingerId, touch.position);
				}
			} else if (Input.GetMouseButtonDown(0)) {
				StartTouch(-1, Input.mousePosition);
			}
		}
	}

	private void StartTouch(int fingerId, Vector3 pos) {
		Vector3 worldPos;
		if (HitTest(pos, out worldPos)) {
			StartCoroutine(coHandleTouch(fingerId, worldPos));
		}
	}

	/// <summary>
	/// Follows one finger by fingerId, or the mouse when no touches exist, until that finger ends
	/// or disappears or the button is released. The movement of the final frame is still applied.
	/// </summary>
	private IEnumerator coHandleTouch(int fingerId, Vector3 startPos) {
		StopCoroutine("coScrollToOffset");
		Vector3 lastPosition = startPos;
		Vector3 cursorPosition = lastPosition;
		VelocityTracker velocityTracker = new VelocityTracker();
		_alwaysInTapRegion = true;
		for (;;) {
			if (isDisabled) {
				UIManager.inst.ignoreTouches = false;
				yield break;
			}
			bool cursorActive = true;
			if (Input.multiTouchEnabled) {
				if (Input.touchCount > 0) {
					bool found = false;
					for (int i = 0; i < Input.touchCount; i++) {
						Touch touch = Input.GetTouch(i);
						if (touch.fingerId == fingerId) {
							if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
								// This only leaves the for loop; found stays false, so the drag
								// ends.
								break;
							} else {
								cursorPosition = viewCamera.ScreenToWorldPoint(touch.position);
								velocityTracker.addPoint(cursorPosition, Time.realtimeSinceStartup);
								found = true;
							}
						}
					}
					if (!found)
						cursorActive = false;
				} else {
					if (!Input.GetMouseButton(0))
						cursorActive = false;
					cursorPosition = viewCamera.ScreenToWorldPoint(Input.mousePosition);
					velocityTracker.addPoint(cursorPosition, Time.realtimeSinceStartup);
				}
			} else {
				if (!Input.GetMouseButton(0))
					cursorActive = false;
				cursorPosition = viewCamera.ScreenToWorldPoint(Input.mousePosition);
				velocityTracker.addPoint(cursorPosition, Time.realtimeSinceStartup);
			}

			Vector3 scrollOff = cursorPosition - lastPosition;
			// Goes through the setter, so the visuals update each frame; nothing is clamped during
			// the drag, which lets the content overshoot until release.
			scrollOffset += scrollOff.y;

			if (_alwaysInTapRegion) {
				scrollOff = cursorPosition - startPos;
				float distanceSquared = scrollOff.x * scrollOff.x + scrollOff.y * scrollOff.y;
				// For example, a move of (3,4) gives 25 and stays a tap, while (3,5) gives 34 and
				// becomes a scroll.
				if (distanceSquared > kTouchSlopSquare) {
					_alwaysInTapRegion = false;
					// ControlSlider checks this flag and drops its press, which hands the drag to
					// the scroller.
					UIManager.inst.ignoreTouches = true;
				}
			}

			if (!cursorActive) {
				break;
			}
			lastPosition = cursorPosition;
			yield return 0;
		}
		float offset = scrollOffset;
		velocityTracker.computeCurrentVelocity(1, 4000.0f);
		float velocityY = velocityTracker.getYVelocity();
		// Adds a fling: a Y velocity of 500 pushes the target 100 further.
		if (Mathf.Abs(velocityY) > 30.0f) {
			offset += velocityY * 0.2f;
		}
		float maxOffset = contentLength - visibleAreaLength;
		// For example, content 400 and visible 100 give a max of 300: a target of 350 becomes 300
		// and -20 becomes 0. Content shorter than the view pins the offset to 0.
		if (offset < 0 || maxOffset < 0) {
			offset = 0;
		} else if (offset > maxOffset) {
			offset = maxOffset;
		}
		if (offset != scrollOffset) {
			_scrollToOffset = offset;
        	StartCoroutine("coScrollToOffset");
        }

		// Reset on every exit; OnDisable and OnDestroy cover a coroutine stopped with its object.
		UIManager.inst.ignoreTouches = false;
	}

	private void updateScrollOffset() {
		content.localPosition = new Vector3(0.0f, _scrollOffset, 0.0f);
		// Dividing by the larger length keeps short content from scaling the thumb travel up. For
		// example, visible 100, content 400 and offset 300 move the thumb down 75.
		float scrollBarOffset = visibleAreaLength * _scrollOffset / Mathf.Max(visibleAreaLength, contentLength);
		scrollThumb.transform.localPosition = new Vector3(scrollThumb.transform.localPosition.x, -scrollBarOffset, -0.1f);
		if (EventScrollOffsetDidChange != null) {
			EventScrollOffsetDidChange(_scrollOffset);
		}
	}

	/// <summary>
	/// Interpolates from the current offset to _scrollToOffset over 0.2 s of real time, so
	/// Time.timeScale does not affect it, then lands exactly on the target.
	/// </summary>
	private IEnumerator coScrollToOffset() {
		float t0 = Time.realtimeSinceStartup;
		float startOffset = scrollOffset;
		float elapsedTime = 0.0f;
		while (elapsedTime < 0.2f) {
			float t = Mathf.Clamp01(elapsedTime / 0.2f);
			_scrollOffset = Mathf.Lerp(startOffset, _scrollToOffset, t);
			updateScrollOffset();
			yield return 0;
			elapsedTime = Time.realtimeSinceStartup - t0;
		}
		_scrollOffset = _scrollToOffset;
		updateScrollOffset();
	}

	private void OnDisable() {
		UIManager.inst.ignoreTouches = false;
	}

	private void OnDestroy() {
		UIManager.inst.ignoreTouches = false;
	}

	/// <summary>
	/// Builds an axis-aligned box from position, hitBoxCenter, hitBox and lossyScale, ignoring
	/// rotation; the edges count as inside. Without a camera it reports a miss.
	/// </summary>
	private bool HitTest(Vector3 pos, out Vector3 worldPos) {
		if (viewCamera == null) {
			worldPos = pos;
			return false;
		}
		worldPos = viewCamera.ScreenToWorldPoint(pos);
		Vector3 p = this.transform.position;
		p.x += hitBoxCenter.x * this.transform.lossyScale.x;
		p.y += hitBoxCenter.y * this.transform.lossyScale.y;
		float halfx = hitBox.x / 2 * this.transform.lossyScale.x;
		float halfy = hitBox.y / 2 * this.transform.lossyScale.y;
		Vector2 p0 = new Vector2(p.x - halfx, p.y + halfy);
		Vector2 p1 = new Vector2(p.x + halfx, p.y - halfy);
		if (worldPos.x >= p0.x && worldPos.x <= p1.x && worldPos.y <= p0.y && worldPos.y >= p1.y) {
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// The ctl argument is not used; the answer depends only on the screen position.
	/// </summary>
	public bool HitBoxFilter(ControlBase ctl, Vector3 pos) {
		Vector3 worldPos;
		return HitTest(pos, out worldPos);
	}
}
