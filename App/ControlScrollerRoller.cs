/*
 * Like ControlScroller, a dragged vertical list, but a picker: when released, the fling target is
 * rounded to a multiple of itemHeight so the list rests on an item. updateScrollOffset clamps
 * every offset into range and derives the centred index. When that index changes, it plays a tick
 * and calls controller.RollerSelect(timerMode, index). It also rescales every entry in textItems
 * so that the rows near the centre use factors computed by TimerEngine.LinearY from centerSize and
 * normalSize.
 */
using System.Collections;
using UnityEngine;

public class ControlScrollerRoller : ControlBase, ControlHitBoxFilter {
	private const float kMinVelocityX = 70f;
	/// <summary>
	/// Squared world distance; moving past 5 units stops the press counting as a tap.
	/// </summary>
	private const float kTouchSlopSquare = 25f;

	public Transform content;
	public float contentOrigin;
	public float contentLength;
	public float visibleAreaLength;
	public Vector2 hitBox;
	public Vector2 hitBoxCenter;
	public tk2dSprite topMask;
	public tk2dSprite bottomMask;
	/// <summary>
	/// Row spacing in content units; offset / itemHeight gives the row index.
	/// </summary>
	public float itemHeight = 16.5f;

    /// <summary>
    /// The last centred index; RollerSelect fires only when the new index differs from it, so a
    /// selection equal to the starting value is not reported.
    /// </summary>
    public int currentIx;
    /// <summary>
    /// Passed unchanged to RollerSelect so the controller can tell rollers apart.
    /// </summary>
    public int timerMode;
    public TimeEditorController controller;
    /// <summary>
    /// Entry cix + 2 is treated as the centre row when scaling.
    /// </summary>
    public Transform[] textItems;

	private float _scrollOffset = 0.0f;
	private bool _alwaysInTapRegion;
	private float _scrollToOffset;

    public float scrollOffset {
        get { return _scrollOffset; }
        set {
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
	/// For example, ix 3 with itemHeight 16.5 gives 49.5. The setter clamps it and may report a new
	/// selection at once.
	/// </summary>
	public void SetItem(int ix) {
        scrollOffset = itemHeight * ix;
	}

	/// <summary>
	/// Places the masks as in ControlScroller; there is no scroll bar to size.
	/// </summary>
	public void Layout() {
		Vector2 topMaskSize = UIManager.SpriteSize(topMask);
		topMask.transform.position =
			this.transform.TransformPoint(new Vector3(0, contentOrigin + topMaskSize.y / 2.0f, -5));
		Vector2 bottomMaskSize = UIManager.SpriteSize(bottomMask);
		bottomMask.transform.position =
			this.transform.TransformPoint(new Vector3(0, contentOrigin - visibleAreaLength - bottomMaskSize.y / 2.0f, -5));
		updateScrollOffset();
	}

	/// <summary>
	/// Each touch beginning this frame is tracked separately; the mouse is used only when there are
	/// no touches.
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
	/// Tracks one finger or the mouse frame by frame and applies the vertical movement until
	/// release, then snaps and settles.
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
								// Leaves only the for loop; found stays false, so the drag ends.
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
			// The setter runs updateScrollOffset, which clamps, so this list cannot be dragged
			// past its ends.
			scrollOffset += scrollOff.y;

			if (_alwaysInTapRegion) {
				scrollOff = cursorPosition - startPos;
				float distanceSquared = scrollOff.x * scrollOff.x + scrollOff.y * scrollOff.y;
				if (distanceSquared > kTouchSlopSquare) {
					_alwaysInTapRegion = false;
					// Tells other controls, such as ControlSlider, to drop presses while this drag
					// scrolls.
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
		velocityTracker.computeCurrentVelocity(1, 8000.0f);
		float velocityY = velocityTracker.getYVelocity();
		// Fling: a Y velocity of 500 moves the target 100 further before snapping.
		if (Mathf.Abs(velocityY) > 30.0f) {
			offset += velocityY * 0.2f;
		}

		float maxOffset = contentLength - visibleAreaLength;
		
		// Snaps to a row. For example, with itemHeight 16.5, a target of 40 gives 40/16.5 = 2.42,
		// which rounds to 2, giving 33.
		offset = Mathf.Round(offset / itemHeight) * itemHeight;
		
		if (offset < 0 || maxOffset < 0) {
			offset = 0;
		} else if (offset > maxOffset) {
			offset = maxOffset;
		}
		// Animates only when the snapped target differs from where the list already is.
		if (offset != scrollOffset) {
			_scrollToOffset = offset;
        	StartCoroutine("coScrollToOffset");
        }

		// Cleared on normal exit; the disable branch in the loop clears it too.
		UIManager.inst.ignoreTouches = false;
	}

	private void updateScrollOffset() {
		float maxOffset = contentLength - visibleAreaLength;
		// Clamps the stored field itself, so callers and the event both see the range-limited
		// value.
		if(_scrollOffset < 0) {
			_scrollOffset = 0;
		}
		if(_scrollOffset > maxOffset) {
			_scrollOffset = maxOffset;
		}

		content.localPosition = new Vector3(0.0f, _scrollOffset, 0.0f);
		if (EventScrollOffsetDidChange != null) {
			EventScrollOffsetDidChange(_scrollOffset);
		}
		
		
		float y = _scrollOffset;
		if(y < 0 || y < 0) {
			y = 0;
		} else if(y > maxOffset) {
			y = maxOffset;
		}
		
		float centerSize = 1.5f;
		float normalSize = 0.75f;
		
		// Centred row index. For example, y 40 / 16.5 = 2.42 rounds to 2.
		int cix = Mathf.RoundToInt(y/itemHeight);
		if(currentIx != cix) {
		    // Runs once per index change, both while dragging and during the settle animation.
		    FX.Sound.Play(SFX.Tick); ///choosing item

            currentIx = cix;
		    
		    controller.RollerSelect(timerMode, currentIx);
		}
		// Worked values: itemHeight 16.5 and y 33 give cix 2, cur 33, min 66, max 99 and ypos 66.
		float cur = cix * itemHeight;
		float max = (cix + 4) * itemHeight;
		float min = (cix + 2) * itemHeight;
				
		// The offset is shifted by -1 to 5 rows, one shift for each neighbour position; the centre
		// entry uses ypos.
		float ypos = y + itemHeight*2;
		float ypos1 = y + itemHeight*1;
		float ypos2 = y + itemHeight*0;
		float ypos3 = y - itemHeight;
		float ypos4 = y + itemHeight*3;
		float ypos5 = y + itemHeight*4;
		float ypos6 = y + itemHeight*5;
		// Each factor blends between centerSize and normalSize depending on an entry's distance
		// from the centre row.
		float cur1 = TimerEngine.LinearY(ypos, min, centerSize, cur, normalSize);
		float cur2 = TimerEngine.LinearY(ypos, min, centerSize, max, normalSize);
		
		float cur3 = TimerEngine.LinearY(ypos1, min, centerSize, cur, normalSize);
		float cur4 = TimerEngine.LinearY(ypos2, min, centerSize, cur, normalSize);
		float cur5 = TimerEngine.LinearY(ypos3, min, centerSize, cur, normalSize);

		float cur6 = TimerEngine.LinearY(ypos4, min, centerSize, max, normalSize);
		float cur7 = TimerEngine.LinearY(ypos5, min, centerSize, max, normalSize);
		float cur8 = TimerEngine.LinearY(ypos6, min, centerSize, max, normalSize);
		
		for(int i=0; i<textItems.Length; i++) {
			// ypos > min holds when y has moved past cix * itemHeight, so the centre entry
			// switches to the factor measured against max.
			if(i == cix+2 && ypos > min) {
			    textItems[i].transform.localScale = new Vector3(cur2, cur2, cur2);
			} else if(i == cix+2) {
			    textItems[i].localScale = new Vector3(cur1, cur1, cur1);
			} else if(i == (cix + 2) + 1) {
			    textItems[i].localScale = new Vector3(cur3, cur3, cur3);
			} else if(i == (cix + 2) + 2) {
			    textItems[i].localScale = new Vector3(cur4, cur4, cur4);
			} else if(i == (cix + 2) - 1) {
			    textItems[i].localScale = new Vector3(cur6, cur6, cur6);
			} else if(i == (cix + 2) - 2) {
			    textItems[i].localScale = new Vector3(cur7, cur7, cur7);
			} else if(i < (cix + 2) + 2) {
			    textItems[i].localScale = new Vector3(cur8, cur8, cur8);
			} else if(i > (cix + 2) - 2){
			    textItems[i].localScale = new Vector3(cur5, cur5, cur5);
			}
		}
	}

	/// <summary>
	/// Each step goes through updateScrollOffset, so the clamp, the tick and RollerSelect follow
	/// the animation frame by frame.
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

	/// <summary>
	/// Coroutines stop with the object, so the flag a drag set is cleared here.
	/// </summary>
	private void OnDisable() {
		UIManager.inst.ignoreTouches = false;
	}

	private void OnDestroy() {
		UIManager.inst.ignoreTouches = false;
	}

	/// <summary>
	/// Axis-aligned box from position, hitBoxCenter, hitBox and lossyScale, with inclusive edges;
	/// without a camera it reports a miss.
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
	/// Ignores ctl; the result depends only on the screen position.
	/// </summary>
	public bool HitBoxFilter(ControlBase ctl, Vector3 pos) {
		Vector3 worldPos;
		return HitTest(pos, out worldPos);
	}
}
