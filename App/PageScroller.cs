/*
 * Scrolls horizontally across three pages of timer cells and shows one cell for each multi-timer
 * slot (engine index = cell index + kBaseTimersCount). A touch or mouse press inside touchZone
 * starts coHandleTouch, which moves scrollOffset by the cursor's x delta each frame. On release,
 * that coroutine either treats the press as a tap (EventTap) or snaps to a page using release
 * velocity through coScrollToOffsetX. Every write to scrollOffset moves the net and the background
 * and, when CurrentPage changes, enables only that page's cells. UIManager.inst.ignoreTouches is
 * held true during a drag and released on end, disable and destroy.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Page scroller.
/// </summary>
public class PageScroller : ControlBase 
{
	// Velocity (for tap interaction)
	const float kMinVelocityX = 70f;
	/// <summary>
	/// Squared world-space distance (5 units) a press may move and still count as a tap.
	/// </summary>
	const float kTouchSlopSquare = 25f;

	// References
	public MCell[] cells = new MCell[TimerEngine.kMultiTimersCount];
	public Transform title;
	public ControlButton btnClose;
	public ControlButton btnTitle;
	public TextMesh txtDeleteMode;
	public TextMesh txtDeleteDone;
	public ControlButton btnDeleteMode;
	public TimerDisplay timeDisplay;
	public Transform netTransform;
	public Transform backTransform;
	public PageIndicator pageIndicator;
	public Transform cellHint;
	public TextMesh cellHintTxt;
	public tk2dSprite cellHintIcon;

	/// <summary>
	/// World x of the net and of the background at offset 0; scrolling is added to these.
	/// </summary>
	private float netInitialOffset;
	private float backInitialOffset;
	/// <summary>
	/// World distance one page occupies on the scroll axis; page n sits at offset -n × this.
	/// </summary>
	private float _distanceBetweenPages;

	/// <summary>
	/// The net's x is clamped to ±this value no matter how far the content scrolls.
	/// </summary>
	private float maxNetOffset;

	// Number of pages of timers
	private int pagesCount = 3;
	// Touchable view boundaries
	Vector2 touchZone = new Vector2(200f, 200f);

	/// <summary>
	/// Set in Start; ccSetScrollOffset waits on it so the page offset is applied only after setup.
	/// </summary>
	bool started = false;

	// Internal scrolling offset value
	private float _scrollOffset = 0f;

	/// <summary>
	/// True from press until the cursor leaves the kTouchSlopSquare radius; decides tap versus drag
	/// on release.
	/// </summary>
	private bool _stillInTapRegion;
	/// <summary>
	/// Target offset that coScrollToOffsetX eases toward.
	/// </summary>
	private float _scrollToOffsetX;
	private bool isInDeleteMode;
	/// <summary>
	/// Starts at -1 so the first offset update always raises EventNewPage.
	/// </summary>
	private int _activePage = -1;

	/// <summary>
	/// Gets or sets the scroll offset.
	/// </summary>
	/// <value>The scroll offset.</value>
	public float scrollOffset 
	{
		get
		{
			return _scrollOffset;
		}
		// Every assignment repositions the net and the background and may fire a page change.
		set 
		{
			_scrollOffset = value;
			updateScrollOffset();
		}
	}

	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <value>The instance.</value>
	public static PageScroller Instance
	{
		get;
		private set;
	}
	
	/// <summary>
	/// Event handler.
	/// </summary>
	void OnEnable()
	{
		// Rebuilds all cells on each enable, keeping the delete mode the page was in.
		Activate(isInDeleteMode);
		
		Instance = this;

		// The first-use hint appears 1.5 s after enabling, if ShowHint's conditions still hold
		// then.
		Invoke("ShowHint", 1.5f);

		// Resets the close button to its settings sprites each time the page is enabled.
		btnClose.buttonDownSprite = "btn_settingsA";
		btnClose.buttonUpSprite = "btn_settings";
		btnClose.buttonPressedSprite = "btn_settingsA";
		btnClose.UpdateSpriteIds();
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected override void Awake() 
	{
		base.Awake();

		float cameraSize = Camera.main.orthographicSize;
		float ratio = (float)Screen.width / (float)Screen.height;
		// The screen aspect goes to TimerEngine.LinearY with the pairs (0.75, 1.0) and (0.5625,
		// 1.15) for the net scale, and with (0.75, 122) and (0.5625, 149) for the net clamp.
		float xScale = TimerEngine.LinearY(ratio, 0.75f, 1.0f, 0.5625f, 1.15f);
		maxNetOffset = TimerEngine.LinearY(ratio, 0.75f, 122f, 0.5625f, 149f);

		netTransform.position = new Vector3(netTransform.position.x * xScale, 0f, -1f);
		netTransform.localScale = new Vector3(xScale, xScale, xScale);

		// Captured after the aspect scaling above, so scrolling starts from the adjusted net
		// position.
		netInitialOffset = netTransform.position.x;
		backInitialOffset = backTransform.position.x;
		// With cameraSize 100 and xScale 1 this gives 120 per page; with xScale 1.15 it gives 102.
		_distanceBetweenPages = cameraSize * 1.2f * (2 - xScale);

		Activate(false);
	}

	/// <summary>
	/// Activates the delete mode.
	/// </summary>
	/// <param name="mode">Mode.</param>
	void ActivateDeleteMode(bool mode)
	{
		// In delete mode the title and close buttons are hidden, and only cells that hold a timer
		// are told to change mode.
		TimerEngine engine = TimerEngine.Instance;

		isInDeleteMode = mode;

		txtDeleteMode.gameObject.SetActive(mode);
		txtDeleteDone.gameObject.SetActive(mode);
		btnTitle.gameObject.SetActive(!mode);
		btnClose.gameObject.SetActive(!mode);

		for (int i=0; i<TimerEngine.kMultiTimersCount; i++)
		{
			int index = i + TimerEngine.kBaseTimersCount;

			if (engine.timers[index].timerType != TimerType.None)
			{
				cells[i].SetDeleteMode(mode);
			}
		}

		if (isInDeleteMode)
		{
			btnDeleteMode.buttonDownSprite = "btn_doneA";
			btnDeleteMode.buttonUpSprite = "btn_done";
			btnDeleteMode.buttonPressedSprite = "btn_doneA";
			btnDeleteMode.UpdateSpriteIds();
		}
		else
		{
			btnDeleteMode.buttonDownSprite = "btn_deleteA";
			btnDeleteMode.buttonUpSprite = "btn_delete";
			btnDeleteMode.buttonPressedSprite = "btn_deleteA";
			btnDeleteMode.UpdateSpriteIds();
		}
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	protected override void Start() 
	{
		// Button handlers are attached once here, not in OnEnable, so re-enabling does not stack
		// duplicate handlers.
		base.Start();

		started = true;
		btnClose.ButtonPressedEvent += (ControlButton a) => {
			TimerEngine.Instance.ActivateView(TimerView.About);
			
		};
	
		btnDeleteMode.ButtonPressedEvent += (ControlButton a) => {

			if (!isInDeleteMode)
			{
				ActivateDeleteMode(true);
			}
			else
			{
				ActivateDeleteMode(false);
			}
		};

		btnTitle.ButtonPressedEvent += (ControlButton a) => {

			DialogCluster dialog = DialogCluster.NewDialog(CurrentPage());
			dialog.OpenDialog();
		};

		// Title is placed 9 units below the camera's top edge, and the page indicator 5 units
		// above the bottom.
		float cameraSize = Camera.main.orthographicSize;
		float offset = 18f;
		float topOffset = cameraSize - offset / 2f;
		title.position = new Vector3(0, topOffset, -1f);

		float bottomOffset = 10f;
		float bottom = -1f * cameraSize + bottomOffset / 2f;
		pageIndicator.transform.position = new Vector3(0f, bottom, -2f);

		// started is already true here, so the coroutine sets offset 0 at once, which also raises
		// EventNewPage(0) through the -1 start value.
		StartCoroutine(ccSetScrollOffset(0));
	}

	/// <summary>
	/// Shows the hint.
	/// </summary>

	void ShowHint()
	{
		// If this timer is not used and first page active - show hint
		if (TimerEngine.Instance.timers[14].timerType == TimerType.None
		    && CurrentPage() == 0 && !isInDeleteMode)
		{
			// Hint runs only while timer slot 14 is unused, page 0 is shown and delete mode is
			// off: it fades in over 0.5 s, fades out from 3.5 s, then hides itself.
			cellHint.gameObject.SetActive(true);
			Color toVisible = Color.white;
			Color toInvisible = toVisible;
			toInvisible.a = 0f;

			cellHintTxt.color = toInvisible;
			cellHintIcon.color = toInvisible;

			GoTween tweenTxt1 = new GoTween(cellHintTxt, 0.5f, new GoTweenConfig().colorProp("color", toVisible));
			GoTween tweenIcon1 = new GoTween(cellHintIcon, 0.5f, new GoTweenConfig().colorProp("color", toVisible));

			GoTween tweenTxt2 = new GoTween(cellHintTxt, 0.5f, new GoTweenConfig().colorProp("color", toInvisible));
			GoTween tweenIcon2 = new GoTween(cellHintIcon, 0.5f, new GoTweenConfig().colorProp("color", toInvisible));

			GoTweenFlow flow =
				new GoTweenFlow(new GoTweenCollectionConfig().onComplete(delegate(AbstractGoTween objX) {
					// When complete
					cellHint.gameObject.SetActive(false);
				}))
					.insert(0f, tweenTxt1)
					.insert(0f, tweenIcon1)
					.insert(3.5f, tweenTxt2)
					.insert(3.5f, tweenIcon2);
			
			// Flow removes itself when done, so repeated hints do not pile up in the tween
			// manager.
			flow.autoRemoveOnComplete = true;
			flow.play();
		}
	}

	/// <summary>
	/// Activate the specified stayInDeleteMode.
	/// </summary>
	/// <param name="stayInDeleteMode">If set to <c>true</c> stay in delete mode.</param>
	void Activate(bool stayInDeleteMode = false) 
	{
		TimerEngine engine = TimerEngine.Instance;

		// Delete mode is applied before the cells are rebuilt.
		ActivateDeleteMode(stayInDeleteMode);
		for (int i=0; i<TimerEngine.kMultiTimersCount; i++) 
		{
			int index = i + TimerEngine.kBaseTimersCount;

			if (engine.timers[index].timerType != TimerType.None) 
			{
				BaseTimer timer = engine.timers[index];
				MCell cell = cells[i];
				
				cell.ic_timer.gameObject.SetActive(true);

				if (cell.deleteMode)
				{
					cell.ic_delete.gameObject.SetActive(true);
				}
				else
				{
					cell.ic_delete.gameObject.SetActive(true);
				}

				cell.display.gameObject.SetActive(true);
				cell.txtName.gameObject.SetActive(true);
				// Name is cut to fit 180 units, with ".." at the end.
				cell.txtName.text = Str.TrimText(timer.timerName, cell.txtName, 180f, "..");

				cell.display.cancelBlinking = true;
				cell.display.cancelMinusAlign = true;
				
				cell.display.UpdateDisplay(timer);

				// Maps timer state to cell playState: reset or paused is 0, playing is 1, done is
				// 2; any other state keeps the previous value.
				if (timer.state == TimerState.Reseted || timer.state == TimerState.Paused)
				{
					cell.playState = 0;
				}
				else if (timer.state == TimerState.Playing)
				{
					cell.playState = 1;
				}
				else if (timer.state == TimerState.Done)
				{
					cell.playState = 2;
				}

				if (timer.timerType == TimerType.SandTimer)
				{
					cell.ic_timer.SetSprite("ic_liquid");
				}
				else if (timer.timerType == TimerType.KitchenTimer)
				{
					cell.ic_timer.SetSprite("ic_kitchen");
				}
				else if (timer.timerType == TimerType.Countdown)
				{
					cell.ic_timer.SetSprite("ic_countdown");
				}
				else if (timer.timerType == TimerType.Stopwatch)
				{
					cell.ic_timer.SetSprite("ic_stopwatch");
				}

				cell.UpdateState();
			}
			else
			{
				// Empty slot: every cell part is hidden and the cell is forced out of delete mode
				// and into state 0.
				MCell cell = cells[i];

				cell.deleteMode = false;
				cell.ic_timer.gameObject.SetActive(false);
				cell.ic_delete.gameObject.SetActive(false);
				cell.display.gameObject.SetActive(false);
				cell.txtName.gameObject.SetActive(false);
				cell.playState = 0;
				cell.UpdateState();
			}
		}
	}

	/// <summary>
	/// ccs the set scroll offset.
	/// </summary>
	/// <returns>The set scroll offset.</returns>
	/// <param name="pageIx">Page ix.</param>
	IEnumerator ccSetScrollOffset(int pageIx) 
	{
		// Yields once per frame until Start has run.
		while (!started) 
		{
			yield return 0;
		}

		// Page 2 with 120 units per page gives an offset of -240.
		scrollOffset = -_distanceBetweenPages * pageIx;
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update () 
	{
		// New presses are only started while the control is enabled; each touch in its Began phase
		// starts its own handler, and the mouse is used only when there are no touches.
		if (!isDisabled)
		{
			if (Input.touchCount > 0)
			{
				foreach (Touch touch in Input.touches) 
				{
					if (touch.phase == TouchPhase.Began)
					{
						StartTouch(touch.fingerId, touch.position);
					}
				}
			}
			else if (Input.GetMouseButtonDown(0))
			{
				StartTouch(-1, Input.mousePosition);
			}
		}

		TimerEngine engine = TimerEngine.Instance;

		// Refreshes every used cell's display each frame; here states other than the three mapped
		// ones fall back to 0.
		for (int i=0; i<TimerEngine.kMultiTimersCount; i++)
		{
			int index = i + TimerEngine.kBaseTimersCount;

			MCell cell = cells[i];
			BaseTimer timer = engine.timers[index];

			if (timer.timerType != TimerType.None)
			{
				cell.display.UpdateDisplay(timer);

				int state = 0;
				if (timer.state == TimerState.Reseted || timer.state == TimerState.Paused)
				{
					state = 0;
				}
				else if (timer.state == TimerState.Playing)
				{
					state = 1;
				}
				else if (timer.state == TimerState.Done)
				{
					state = 2;
				}

				cell.CheckState(state);
			}
		}

		// Wall-clock time is shown only outside delete mode.
		if (!isInDeleteMode)
		{
			DateTime now = DateTime.Now;

			int hour = now.Hour;
			int min = now.Minute;
			int sec = now.Second;
		
			timeDisplay.SetDisplay(false, 0, hour, min, sec, 0);
		}



	}

	/// <summary>
	/// Starts the touch.
	/// </summary>
	/// <param name="fingerId">Finger identifier.</param>
	/// <param name="pos">Position.</param>
	void StartTouch(int fingerId, Vector3 pos)
	{
		// Press counts only inside a touchZone rectangle centred on this transform; at the origin,
		// x and y must lie in [-100, 100].
		Vector3 worldPos = viewCamera.ScreenToWorldPoint(pos);

		Vector3 off = transform.position;
		float halfWidth = touchZone.x / 2f;
		float halfHeight = touchZone.y / 2f;
		
		Vector2 topLeft = new Vector2(off.x - halfWidth, off.y + halfHeight);
		Vector2 bottomRight = new Vector2(off.x + halfWidth, off.y - halfHeight);

		if (worldPos.x >= topLeft.x && worldPos.x <= bottomRight.x && worldPos.y <= topLeft.y && worldPos.y >= bottomRight.y)
		{
			StartCoroutine(coHandleTouch(fingerId, worldPos));
		}
	}

	/// <summary>
	/// ccs the handle touch.
	/// </summary>
	/// <param name="fingerId">Finger identifier.</param>
	/// <param name="startPos">Start position.</param>
	/// <returns>The handle touch.</returns>
	private IEnumerator coHandleTouch(int fingerId, Vector3 startPos)
	{
		// Page at press time; if the drag itself changes pages, the release skips velocity paging.
		int prevPage = CurrentPage();
		
		Vector3 lastPosition = startPos;
		Vector3 cursorPosition = lastPosition;
		VelocityTracker velocityTracker = new VelocityTracker();
		
		_stillInTapRegion = true;
		
		while (true)
		{
			// Disabling mid-drag ends the handler at once and releases the touch lock it may hold.
			if (isDisabled)
			{
				UIManager.inst.ignoreTouches = false;
				yield break;
			}

			bool cursorActive = true;
			// The finger is matched by fingerId; an Ended or Canceled phase, or a finger that is
			// gone, leaves found false and ends the drag after this frame's delta.
			if (Input.multiTouchEnabled)
			{
				// In multitouch support mode find correct touch using current assigned id
				// If not found, maintain last cursor position so movement delta is 0
				if (Input.touchCount > 0)
				{
					bool found = false;
					for (int i = 0; i < Input.touchCount; ++i)
					{
						Touch touch = Input.GetTouch(i);
						if (touch.fingerId == fingerId)
						{
							if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
							{
								break;
							}
							
							cursorPosition = viewCamera.ScreenToWorldPoint(touch.position);
							velocityTracker.addPoint(cursorPosition, Time.realtimeSinceStartup);
							found = true;
						}
					}
					if (!found)
					{
						cursorActive = false;
					}
				}
				else
				{
					// No touches while in multi-touch mode, so the mouse drives the cursor.
					cursorActive = Input.GetMouseButton(0);
					cursorPosition = viewCamera.ScreenToWorldPoint(Input.mousePosition);
					
					velocityTracker.addPoint(cursorPosition, Time.realtimeSinceStartup);
				}
			}
			else
			{
				cursorActive = Input.GetMouseButton(0);
				cursorPosition = viewCamera.ScreenToWorldPoint(Input.mousePosition);
				velocityTracker.addPoint(cursorPosition, Time.realtimeSinceStartup);
			}
			

			// delta, since last position
			var scrollOff = cursorPosition - lastPosition;

			// Scroll current window on a X-axis
			scrollOffset += scrollOff.x;


			// Moving (3, 4) gives 25 and is still a tap; (4, 4) gives 32 and becomes a drag, which
			// locks other UI touches.
			if (_stillInTapRegion)
			{
				scrollOff = cursorPosition - startPos;
				float distanceSquared = (scrollOff.x * scrollOff.x) + (scrollOff.y * scrollOff.y);
				if (distanceSquared > kTouchSlopSquare)
				{
					_stillInTapRegion = false;
					UIManager.inst.ignoreTouches = true;
				}
			}
			
			// Break comes after the delta is applied, so the last movement still scrolls.
			if (!cursorActive)
			{
				break;
			}
			
			// Each frame's scroll is measured from the previous frame's cursor.
			lastPosition = cursorPosition;
			yield return 0;
		}
		
		// Without a page change or a fast enough flick, page is the one nearest the current
		// offset, and the snap returns there.
		int page = CurrentPage();
		bool tappedAlready = false;
		
		// If window has switched to new one, skip page moving code
		// just to pretend that we're returned to same position before lift our finger
		if (page == prevPage)
		{
			velocityTracker.computeCurrentVelocity(1, 4000f);
			float velocityX = velocityTracker.getXVelocity();

			if (_stillInTapRegion)
			{
				Vector2 cursor = new Vector2(cursorPosition.x, cursorPosition.y);
				EventTap(cursor);
				tappedAlready = true;
			}
			else if (Mathf.Abs(velocityX) > kMinVelocityX)
			{
				// Negative x velocity (finger moving left) goes to the next page; either way the
				// page is clamped to [0, pagesCount - 1].
				if (velocityX < 0)
				{
					page++;
					if (page >= pagesCount)
					{
						page = pagesCount - 1;
					}
				}
				else
				{
					page--;
					if (page < 0)
					{
						page = 0;
					}
				}
			}
		}

		_scrollToOffsetX = -(page * _distanceBetweenPages);
		
		// Started by name so a later StopCoroutine by name can cancel a snap still running.
		if (!tappedAlready)
		{
			StopCoroutine("coScrollToOffsetX");
			StartCoroutine("coScrollToOffsetX");
		}
		else
		{
			// A tap cancels any running snap and leaves the offset where it is.
			StopCoroutine("coScrollToOffsetX");
		}
		
		UIManager.inst.ignoreTouches = false;
	}
	
	/// <summary>
	/// Gets the current page.
	/// </summary>
	/// <returns>The page.</returns>
	public int CurrentPage() 
	{
		// Rounds the offset to the nearest page. With 120 units per page, offset -170 gives 1.92,
		// truncated to 1; offset -50 gives 0.92, truncated to 0; positive offsets clamp to 0.
		int page = (int)(-((_scrollOffset - _distanceBetweenPages / 2) / _distanceBetweenPages));

		if (page < 0) 
		{
			page = 0;
		}
		else if (page >= pagesCount)
		{
			page = pagesCount - 1;
		}

		return page;
	}
	
	/// <summary>
	/// ccs the scroll to offset x.
	/// </summary>
	/// <returns>The scroll to offset x.</returns>
	IEnumerator coScrollToOffsetX() 
	{
		// Eases linearly over 0.2 s of real time, so it ignores Time.timeScale.
		float t0 = Time.realtimeSinceStartup;
		float startOffsetX = scrollOffset;
		float s = 0.0f;
		while(s < 0.2f)
		{
			float t = Mathf.Clamp01(s / 0.2f);
		
			// Update scroll offset
			scrollOffset = Mathf.Lerp(startOffsetX, _scrollToOffsetX, t);
			
			yield return 0;
			s = Time.realtimeSinceStartup - t0;
		}
		
		// Sets the exact target, because the loop ends with t below 1.
		scrollOffset = _scrollToOffsetX;
	}

	/// <summary>
	/// Updates the scroll offset.
	/// </summary>
	private void updateScrollOffset()
	{
		// Net moves 1:1 with the offset, clamped to ±maxNetOffset; the background moves at 1/8 for
		// parallax, so offset -240 shifts it by -30.
		float offX = _scrollOffset;

		Vector3 pos = netTransform.position;
		pos.x = netInitialOffset + offX;

		if (pos.x >= maxNetOffset) pos.x = maxNetOffset;
		if (pos.x <= -1f * maxNetOffset) pos.x = -1f * maxNetOffset;

		netTransform.position = pos;

		Vector3 posBG = backTransform.position;
		posBG.x = backInitialOffset + (offX / 8f);
		backTransform.position = posBG;

		// Page change is raised only when the rounded page differs from the last one reported.
		if (_activePage != CurrentPage())
		{
			_activePage = CurrentPage();
			EventNewPage(_activePage);
		}
	}

	/// <summary>
	/// Raises the draw gizmos selected event.
	/// </summary>
	void OnDrawGizmosSelected()
	{
		// Draws touchZone in the editor as the same rectangle StartTouch tests.
		Vector3 off = transform.position;
		float halfWidth = touchZone.x / 2f;
		float halfHeight = touchZone.y / 2f;
		
		Vector3 topLeft = new Vector3(off.x - halfWidth, off.y + halfHeight, 0f);
		Vector3 topRight = new Vector3(off.x + halfWidth, off.y + halfHeight, 0f);
		Vector3 bottomRight = new Vector3(off.x + halfWidth, off.y - halfHeight, 0f);
		Vector3 bottomLeft = new Vector3(off.x - halfWidth, off.y - halfHeight, 0f);

		Gizmos.color = Color.blue;
		Gizmos.DrawLine(topLeft, topRight);
		Gizmos.DrawLine(topRight, bottomRight);
		Gizmos.DrawLine(bottomRight, bottomLeft);
		Gizmos.DrawLine(bottomLeft, topLeft);
	}

	/// <summary>
	/// Raises the disable event.
	/// </summary>
	void OnDisable()
	{
		// StopAllCoroutines can cut a drag before its own reset, so the touch lock is released
		// here as well.
		UIManager.inst.ignoreTouches = false;
		StopAllCoroutines();
	}

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	void OnDestroy()
	{
		UIManager.inst.ignoreTouches = false;
	}

	/// <summary>
	/// Events the new page.
	/// </summary>
	/// <param name="activatedPage">Activated page.</param>
	private void EventNewPage(int activatedPage)
	{
		// Five cells per page: page 0 enables cells 0–4, page 1 cells 5–9, page 2 cells 10–14; all
		// others are disabled.
		pageIndicator.ActivatePage(activatedPage);
		for (int cellIx=0; cellIx<=14; cellIx++)
		{
			bool disable = true;

			if (activatedPage == 0 && cellIx >= 0 && cellIx <= 4)
			{
				disable = false;
			}
			else if (activatedPage == 1 && cellIx >= 5 && cellIx <= 9)
			{
				disable = false;
			}
			else if (activatedPage == 2 && cellIx >= 10 && cellIx <= 14)
			{
				disable = false;
			}

			cells[cellIx].SetDisabled(disable);
		}
	}

	/// <summary>
	/// Events the tap.
	/// </summary>
	/// <param name="cursor">The touch position.</param>
	private void EventTap(Vector2 cursor)
	{
		// Acts on the first cell whose collider contains the point, then stops looking.
		TimerEngine engine = TimerEngine.Instance;

		for (int i=0; i<TimerEngine.kMultiTimersCount; i++)
		{
			int index = i + TimerEngine.kBaseTimersCount;

			MCell cell = cells[i];

			BaseTimer timer = engine.timers[index];

			if (cell.collider2d.OverlapPoint(cursor))
			{
				if (timer.timerType != TimerType.None)
				{
					if (!cell.isDisabled)
					{
						if (isInDeleteMode)
						{
							// Deletes only if the dialog closes with Yes, then rebuilds the cells
							// and stays in delete mode.
							DialogDeleteTimer dlgDeleteTimer = DialogDeleteTimer.NewDialog(index);
							dlgDeleteTimer.OpenDialog();
							
							dlgDeleteTimer.DialogDidCloseEvent += (DialogBase aDlg) => 
							{
								if (dlgDeleteTimer.YesPressed)
								{
									timer.Delete();
									Activate(true);
								}
							};

						}
						else
						{
							// Index is set before switching views, for the view that opens.
							engine.currentTimerIndex = index;

							switch (timer.timerType)
							{
								case TimerType.SandTimer:
								{
									engine.ActivateView(TimerView.SandTimer);
								}
								break;
								
								case TimerType.KitchenTimer:
								{
									engine.ActivateView(TimerView.KitchenTimer);
								}
								break;
								
								case TimerType.Countdown:
								{
									engine.ActivateView(TimerView.Countdown);
								}
								break;
								
								case TimerType.Stopwatch:
								{
									engine.ActivateView(TimerView.Stopwatch);
								}
								break;
							}
						}
					}
				}
				else
				{
					if (!isInDeleteMode)
					{
						// Empty slot outside delete mode opens the create dialog for that engine
						// index.
						DialogNewTimer dlgNewTimer = DialogNewTimer.NewDialog(index);
						dlgNewTimer.OpenDialog();
					}
					else
					{
						// In delete mode, an empty slot pulses the delete-mode label instead: 0.95
						// by 0.1 s, 1.1 from 0.15 s, back to 1 from 0.5 s; the scale is reset
						// first so repeated taps start from 1.
						txtDeleteMode.transform.localScale = new Vector3(1f, 1f, 1f);
						
						GoTween in1 = new GoTween(txtDeleteMode.transform, 0.1f, new GoTweenConfig().scale(new Vector3(0.95f, 0.95f, 0.95f)));
						GoTween out1 = new GoTween(txtDeleteMode.transform, 0.3f, new GoTweenConfig().scale(new Vector3(1.1f, 1.1f, 1.1f)));
						GoTween in2 = new GoTween(txtDeleteMode.transform, 0.2f, new GoTweenConfig().scale(new Vector3(1f, 1f, 1f)));

						GoTweenFlow flow =
							new GoTweenFlow(new GoTweenCollectionConfig())
								.insert(0f, in1)
								.insert(0.15f, out1)
								.insert(0.5f, in2);

						flow.autoRemoveOnComplete = true;
						flow.play();
					}
				}
				break;
			}
		}
	}

	/// <summary>
	/// Backs the action.
	/// </summary>
	public void BackAction()
	{
		// Back leaves delete mode if it is on, and otherwise passes the exit action to the engine.
		if (!isInDeleteMode) 
		{
			TimerEngine.Instance.ExitActionInvoke();
		}
		else 
		{
			ActivateDeleteMode(false);
		}
	}
}
