/*
 * Drives a stopwatch screen for the timer that TimerEngine marks as current, showing either a
 * simple view (dial hands, hour marks, digits) or a complex view listing lap or split results in
 * four scrollable cells. OnEnable fetches the timer and calls Activate, which picks the view, sets
 * button sprites, refreshes every display and ends in toCold or toWarm depending on whether the
 * timer is playing. The button handlers wired in Start change the timer's state and then call
 * those same methods. Update redraws the active view each frame, turns the hands in the simple
 * view, and in the complex view turns vertical drags into changes of resultsMargin, the scroll
 * offset that UpdateResults reads. Colour changes run as Go tweens, and the ones kept in fields
 * are removed by CancelAllTweens before each new change and when the object is disabled.
 */
using UnityEngine;
using System;


public class StopwatchController : MonoBehaviour
{
	public Transform prefabHourMark;
	public Transform viewSimple, viewComplex;
	public Transform title;
	public Transform line;
	public ControlButton btnReset;
	public ControlButton btnReset1, btnReset2;
	public TextMesh txtTitle;
	public TextMesh txtTitleShadow;
	public ControlButton btnClose;
	public ControlButton btnSwitchView;
	public Transform objectContainer;
	public ControlButton btnPlayStop;
	public TimerDisplay timerDisplay;
	public tk2dSprite image_digits;
	public Transform arrowMin, arrowSec;
	public Transform areaDisplay;
	public Transform areaCells;
	public Transform areaButtons;
	public TimerDisplay timerDisplayComplex, timerDisplaySmallComplex;
	public ControlButton btnComplexPlayStop;
	public ControlButton btnComplexSplitLap;
	public ControlButton btnComplexCopy;
	public TextMesh txtMessage;

	public Transform lineResults1, lineResults2;
	public TextMesh cellCopyTxt;

	[HideInInspector]
	public TextMesh[] cellNumTxt = new TextMesh[4];
	public TimerDisplay[] cellDisplay = new TimerDisplay[4];
	public TextMesh[] cellLineTxt = new TextMesh[4];
	
	private BaseTimer timer;
	/// <summary>
	/// The -1 starting values never match a real reading, so the first UpdateArrows call redraws
	/// the hands and hour marks.
	/// </summary>
	private int prev_min = -1;
	private int prev_hour = -1;
	private float prev_sec = -1;
	/// <summary>
	/// Index 0 sits at the top of the dial (the 12 position), and the indices run clockwise; see
	/// CreateMarksIfNeeded.
	/// </summary>
	private Transform[] hourMarks = new Transform[12];
		
	private GoTween tween1;
	private GoTween tweenLine, tweenLine1, tweenLine2;
	private GoTweenFlow tweenFlowComplex;
	private GoTweenFlow tweenFlowStart;
	
	/// <summary>
	/// Counts how many of the newest results are skipped in the four cells: 0 shows the newest, and
	/// the largest value Update allows is count-4.
	/// </summary>
	private int resultsMargin;	
	/// <summary>
	/// -1000 means "no drag anchor"; Update only scrolls while swiping is set and this holds a real
	/// pointer Y.
	/// </summary>
	private float swipePos = -1000;
	private bool swiping;
	/// <summary>
	/// Stays 0 until Start computes it, so the first OnEnable, which runs before Start, skips the
	/// grow animation and leaves it to Start.
	/// </summary>
	private float newObjectScale;

	/// <summary>
	/// Only the four single tweens kept in fields are removed; the per-cell text tweens and the
	/// tween flows are left to finish on their own.
	/// </summary>
	private void CancelAllTweens()
	{
		if (tween1 != null)
		{
			Go.removeTween(tween1);
		}
		if (tweenLine != null)
		{
			Go.removeTween(tweenLine);
		}
		if (tweenLine1 != null)
		{
			Go.removeTween(tweenLine1);
		}
		if (tweenLine2 != null)
		{
			Go.removeTween(tweenLine2);
		}
	}
	
	private void OnEnable()
	{
		TimerEngine eng = TimerEngine.Instance;
		// The timer is read again on every enable, so the screen follows whichever timer is
		// current at that moment.
		timer = eng.timers[eng.currentTimerIndex];
		CreateMarksIfNeeded();
		
		Activate(true);
		
		if (newObjectScale != 0)
		{
			// The Y scale is flattened to 0 and then tweened back to newObjectScale over 0.75 s,
			// so the dial unfolds vertically each time the screen appears.
			objectContainer.localScale = new Vector3(newObjectScale, 0, newObjectScale);
			Go.addTween(new GoTween(objectContainer, 0.75f, new GoTweenConfig().scale(newObjectScale)) { autoRemoveOnComplete = true });
		}

		btnReset.gameObject.SetActive(false); // via code, not Editor

		btnReset1.gameObject.SetActive(true); // via code, not Editor
		btnReset2.gameObject.SetActive(true); // via code, not Editor
		
		// Puts the close button's sprites back to the close artwork every time the screen is
		// enabled.
		btnClose.buttonDownSprite = "btn_closeA";
		btnClose.buttonUpSprite = "btn_close";
		btnClose.buttonPressedSprite = "btn_closeA";
		btnClose.UpdateSpriteIds();
	}
	
	private void OnDisable()
	{
		CancelAllTweens();
	}
	
	private void CreateMarksIfNeeded()
	{
		// Both OnEnable and Start call this, and the check on the first slot means the twelve
		// marks are instantiated only once.
		if (hourMarks[0] != null) return;
		
		float hourMarkR = 36.6f;
		// π/6 is a 30° step. With x = R·sin and y = R·cos, i = 0 lands at (0, 36.6) at the top and
		// i = 3 at (36.6, 0) on the right, so the marks go clockwise like a clock face.
		float fStep = Mathf.PI/6;
		for (int i = 0; i <= 11; i++)
		{
			hourMarks[i] = Instantiate(prefabHourMark, Vector3.zero, Quaternion.identity) as Transform;
			hourMarks[i].parent = objectContainer;
			hourMarks[i].localPosition = new Vector3(hourMarkR*Mathf.Sin(fStep*i), hourMarkR*Mathf.Cos(fStep*i), -5);
		}
	}
	
	/// <summary>
	/// While the timer is playing, reset does not stop it; it pulses both play/stop buttons to
	/// point at them instead. In any other state it stops and resets the timer, then redraws the
	/// screen with animated colours.
	/// </summary>
	private void ResetAction()
	{
		if (timer.state == TimerState.Playing)
		{
			if (tweenFlowStart != null)
			{
				// The running flow is destroyed and both scales are set back to 1 first, so
				// pressing again quickly restarts the pulse from normal size instead of stacking
				// it on a half-done one.
				tweenFlowStart.destroy();
				tweenFlowStart = null;
			}
			btnPlayStop.transform.localScale = new Vector3(1, 1, 1);
			btnComplexPlayStop.transform.localScale = new Vector3(1, 1, 1);
			// Timeline for each button: shrink to 0.9 over 0–0.1 s, grow to 1.2 over 0.15–0.45 s,
			// then settle back to 1 over 0.5–0.7 s.
			tweenFlowStart = new GoTweenFlow(new GoTweenCollectionConfig())
				.insert(0f, new GoTween(btnPlayStop.transform, 0.1f,
				new GoTweenConfig().scale(new Vector3(0.9f, 0.9f, 0.9f))) )
				.insert(0.15f, new GoTween(btnPlayStop.transform, 0.3f, 
				new GoTweenConfig().scale(new Vector3(1.2f, 1.2f, 1.2f), false)) )
				.insert(0.5f, new GoTween(btnPlayStop.transform, 0.2f, 
				new GoTweenConfig().scale(new Vector3(1, 1, 1f), false)) )
				.insert(0f, new GoTween(btnComplexPlayStop.transform, 0.1f,
				new GoTweenConfig().scale(new Vector3(0.9f, 0.9f, 0.9f))) )
				.insert(0.15f, new GoTween(btnComplexPlayStop.transform, 0.3f,
				new GoTweenConfig().scale(new Vector3(1.2f, 1.2f, 1.2f), false)) )
				.insert(0.5f, new GoTween(btnComplexPlayStop.transform, 0.2f,
				new GoTweenConfig().scale(new Vector3(1, 1, 1f), false)) )
				;
			tweenFlowStart.autoRemoveOnComplete = true;
			tweenFlowStart.play();
		}
		else
		{
			timer.Stop();
			timer.Reset();
			// Passing false gives animated colour changes rather than instant ones.
			Activate(false);
		}
	}
	
	void Start()
	{
		btnClose.ButtonPressedEvent += (sender) => {
			
			// Timers with an index below kBaseTimersCount go back to the start view; all others go
			// back to the multi-timer view.
			if (TimerEngine.Instance.currentTimerIndex < TimerEngine.kBaseTimersCount)
			{
				TimerEngine.Instance.ActivateView(TimerView.StartView);
			}	
			else
			{
				TimerEngine.Instance.ActivateView(TimerView.MultiTimer);
			}
			
		};
		
		btnSwitchView.ButtonPressedEvent += (sender) => {
			// Each press cycles Simple → Lap → Split → Simple, and any unknown subtype also goes
			// to Simple. Activate runs before SaveData so the new view is drawn with the new
			// subtype before it is stored.
			switch (timer.timerSubType)
			{
			case TimerSubType.SimpleStopwatch:
				timer.timerSubType = TimerSubType.LapStopwatch;
				Activate(true);
				timer.SaveData(false);
				break;
			case TimerSubType.LapStopwatch:
				timer.timerSubType = TimerSubType.SplitStopwatch;
				Activate(true);
				timer.SaveData(false);
				break;
			case TimerSubType.SplitStopwatch:
			default:
				timer.timerSubType = TimerSubType.SimpleStopwatch;
				Activate(true);
				timer.SaveData(false);
				break;
			}
		};
		
		btnPlayStop.ButtonPressedEvent += (sender) => {
			// Playing stops and turns warm; Paused or Reseted starts and turns cold. Any other
			// state is ignored.
			if (timer.state == TimerState.Playing)
			{
				timer.Stop();
				toWarm(false);
			}
			else if (timer.state == TimerState.Paused || timer.state == TimerState.Reseted)
			{
				timer.Play();
				toCold(false);
			}
		};
		
		
		btnComplexPlayStop.ButtonPressedEvent += (sender) => {
			if (timer.state == TimerState.Playing)
			{
				timer.Stop();
				toWarm(false);
			}
			else if (timer.state == TimerState.Paused || timer.state == TimerState.Reseted)
			{
				timer.Play();
				toCold(false);
			}
		};
		
		btnComplexSplitLap.ButtonPressedEvent += (sender) => {
			// While the timer is not running there is nothing to record, so only the complex play
			// button is pulsed, using the same timeline as ResetAction.
			if (timer.state != TimerState.Playing)
			{
				
				if (tweenFlowStart != null)
				{
					tweenFlowStart.destroy();
					tweenFlowStart = null;
				}
				btnComplexPlayStop.transform.localScale = new Vector3(1, 1, 1);
				tweenFlowStart = new GoTweenFlow(new GoTweenCollectionConfig())
				.insert(0f, new GoTween(btnComplexPlayStop.transform, 0.1f,
				new GoTweenConfig().scale(new Vector3(0.9f, 0.9f, 0.9f))) )
				.insert(0.15f, new GoTween(btnComplexPlayStop.transform, 0.3f,
				new GoTweenConfig().scale(new Vector3(1.2f, 1.2f, 1.2f), false)) )
				.insert(0.5f, new GoTween(btnComplexPlayStop.transform, 0.2f,
				new GoTweenConfig().scale(new Vector3(1, 1, 1f), false)) )
					;
				tweenFlowStart.autoRemoveOnComplete = true;
				tweenFlowStart.play();
					
			}
			else
			{
				timer.StopwatchLapSplit();
				// The margin goes back to 0 so the result just recorded appears in the top cell.
				resultsMargin = 0;
				UpdateResults();
			}
		};
		
		btnComplexCopy.ButtonPressedEvent += (sender) => {
				string clipboardText = string.Empty;
				// Builds one line per result from the lap time, whatever the subtype. For example,
				// index 0 with 3725.5 s gives "001>  01:02:05.500": TotalHours 1.03 truncates to
				// 01, then 2 minutes, 5 seconds and 500 ms.
				for (int i = 0; i < timer.stopwatchList.Count; i++)
				{
					clipboardText += (i+1).ToString("D3")+">  ";
					TimeSpan t = TimeSpan.FromSeconds(timer.StopwatchLapTime(i));	
					clipboardText += ((int)t.TotalHours).ToString("D2") +":"+ t.Minutes.ToString("D2") +":" 
					+ t.Seconds.ToString("D2")+"."+t.Milliseconds.ToString("D3")+"\n";
				}

				AndroidLocalNotificationBridge.CopyTextToClipboard(clipboardText);
		};
		
		btnReset.ButtonPressedEvent += (sender) => {
			ResetAction();
		};
		btnReset1.ButtonPressedEvent += (sender) => {
			ResetAction();
		};
		btnReset2.ButtonPressedEvent += (sender) => {
			ResetAction();
		};
		
		float orthSize = Camera.main.orthographicSize;
		// The aspect is width over height: 0.75 is a 3:4 screen and 0.5625 is 9:16. Each LinearY
		// call below pairs one value with the first aspect and another with the second.
		float aspect = (float) Screen.width / Screen.height;
		
		float contentH = 18f;
		// orthographicSize is half the visible height, so this puts the centre of the 18-unit
		// title band 9 units below the top edge.
		float contentStartY = orthSize - contentH/2f;
		
		// ---------------------------- Title --------------------
		title.position = new Vector3(0, contentStartY, -3);
				
		// ----------------------- Funny stopwatch things --------
		float containerY = TimerEngine.LinearY(aspect, 0.75f, 16.3f, 0.5625f, 27.6f);
		objectContainer.position = new Vector3(0, containerY, 0);
		
		newObjectScale = TimerEngine.LinearY(aspect, 0.75f, 0.95f, 0.5625f, 1.2f);
		objectContainer.localScale = new Vector3(newObjectScale, newObjectScale, newObjectScale);
		
		// ----------------------- Numbers -----------------------
		float numbersY = TimerEngine.LinearY(aspect, 0.75f, -47.8f, 0.5625f, -60.7f);
		timerDisplay.transform.position = new Vector3(-7.3f, numbersY, 0);
		
		// ----------------------- Numbers -----------------------
		float numbersScale = TimerEngine.LinearY(aspect, 0.75f, 1.2f, 0.5625f, 1.2f);
		timerDisplay.transform.localScale = new Vector3(numbersScale, numbersScale, numbersScale);
		
		// ----------------------- Other stuff -------------------
		float lineY = TimerEngine.LinearY(aspect, 0.75f, -55.5f, 0.5625f, -74.9f);
		line.position = new Vector3(0, lineY, -1);
		
		float resetY = TimerEngine.LinearY(aspect, 0.75f, -65.4f, 0.5625f, -88.6f);
		btnReset.transform.position = new Vector3(0, resetY, -1);
		
		float displayAreaY = TimerEngine.LinearY(aspect, 0.75f, -27.8f, 0.5625f, -30f);
		areaDisplay.transform.position = new Vector3(0, displayAreaY, 0);
		
		float cellsAreaY = TimerEngine.LinearY(aspect, 0.75f, 26.6f, 0.5625f, 35.1f);
		areaCells.transform.position = new Vector3(0, cellsAreaY, 0);
		
		float buttonsAreaY = TimerEngine.LinearY(aspect, 0.75f, -42.5f, 0.5625f, -54f);
		areaButtons.transform.position = new Vector3(0, buttonsAreaY, 0);
		
		// ------------------- Complex Stopwatch -----------------
		timerDisplayComplex.transform.localPosition = new Vector3(-8.5f, 3.7f, 0);
		float scaleComplexAnim = 1.2f;
		timerDisplayComplex.transform.localScale = new Vector3(scaleComplexAnim, scaleComplexAnim, scaleComplexAnim);
		
		// Does nothing when OnEnable has already built the marks.
		CreateMarksIfNeeded();
		// newObjectScale was still 0 during the first OnEnable, so the first unfold animation
		// starts here.
		if (newObjectScale != 0)
		{
			objectContainer.localScale = new Vector3(newObjectScale, 0, newObjectScale);
			Go.addTween(new GoTween(objectContainer, 0.75f, new GoTweenConfig().scale(newObjectScale)) { autoRemoveOnComplete = true });
		}
	}
	
	/// <summary>
	/// Flashes a mode message in place of the result cells. Activate calls it whenever the lap or
	/// split view is activated, including on enable and after a reset.
	/// </summary>
	public void SwitchComplexViewAni(string message)
	{
		if (tweenFlowComplex != null)
		{
			tweenFlowComplex.destroy();
			tweenFlowComplex = null;
		}
		
		txtMessage.text = message;
		txtMessage.gameObject.SetActive(true);
		// The cells stay hidden until the flow's complete handler brings them back.
		areaCells.gameObject.SetActive(false);
		
		Color vis = new Color(1,1,1,1f);
		Color trs = new Color(1,1,1,0f);
		txtMessage.color = trs;
		txtMessage.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
		// Timeline: grow from 0.5 to 1.1 over 0–0.4 s, fade in over 0.1–0.6 s, settle to 1.0 at
		// 0.5–0.6 s, hold, then shrink to 0.5 from 2.0 s and fade out over 2.1–2.8 s.
		tweenFlowComplex = new GoTweenFlow(new GoTweenCollectionConfig())
			.insert(0f, new GoTween(txtMessage.transform, 0.4f,
			new GoTweenConfig().scale(new Vector3(1.1f, 1.1f, 1.1f), false)) )
			.insert(0.1f, new GoTween(txtMessage, 0.5f,
			new GoTweenConfig().colorProp("color", vis)) )
			.insert(0.5f, new GoTween(txtMessage.transform, 0.1f,
			new GoTweenConfig().scale(new Vector3(1.0f, 1.0f, 1.0f), false)) )
			.insert(2f, new GoTween(txtMessage.transform, 0.7f,
			new GoTweenConfig().scale(new Vector3(0.5f, 0.5f, 0.5f), false)) )
			.insert(2.1f, new GoTween(txtMessage, 0.7f, 
			new GoTweenConfig().colorProp("color", trs)) )
		;
		tweenFlowComplex.autoRemoveOnComplete = true;
		tweenFlowComplex.setOnCompleteHandler((objX) => {
			txtMessage.gameObject.SetActive(false);
			areaCells.gameObject.SetActive(true);
		});
		tweenFlowComplex.play();
	}
	
	/// <summary>
	/// Stopped or reset look: reset buttons at full opacity with the warm sprite, play artwork on
	/// the play/stop button, and warm colours on the lines and digits. With instant set, colours
	/// are assigned at once; otherwise they tween over 0.5 s. Only the controls of the current
	/// subtype's view are recoloured, so Activate calls this again after a view switch.
	/// </summary>
	public void toWarm(bool instant)
	{
		CancelAllTweens();
		
		btnReset.buttonDownSprite = "btn_reset_warmA";
		btnReset.buttonUpSprite = "btn_reset_warm";
		btnReset.buttonPressedSprite = "btn_reset_warmA";
		btnReset.UpdateSpriteIds();
		if (btnReset.sprite != null)
		{
			btnReset.sprite.color = new Color(1, 1, 1, 1);
		}
		
		btnReset1.buttonDownSprite = "btn_reset_warmA";
		btnReset1.buttonUpSprite = "btn_reset_warm";
		btnReset1.buttonPressedSprite = "btn_reset_warmA";
		btnReset1.UpdateSpriteIds();
		if (btnReset1.sprite != null)
		{
			btnReset1.sprite.color = new Color(1, 1, 1, 1);
		}
		
		btnReset2.buttonDownSprite = "btn_reset_warmA";
		btnReset2.buttonUpSprite = "btn_reset_warm";
		btnReset2.buttonPressedSprite = "btn_reset_warmA";
		btnReset2.UpdateSpriteIds();
		if (btnReset2.sprite != null)
		{
			btnReset2.sprite.color = new Color(1, 1, 1, 1);
		}
		
		// The digit displays get a slightly different warm tone from the lines and sprites.
		Color warmColor = new Color(1,0.98039216f, 0.8392157f,1);

		if (timer.timerSubType == TimerSubType.SimpleStopwatch)
		{
			btnPlayStop.buttonDownSprite = "btn_playA";
			btnPlayStop.buttonUpSprite = "btn_play";
			btnPlayStop.buttonPressedSprite = "btn_playA";
			btnPlayStop.UpdateSpriteIds();
			
			if (instant)
			{
				line.GetComponent<tk2dSprite>().color = warmColor;
				lineResults1.GetComponent<tk2dSprite>().color = warmColor;
				lineResults2.GetComponent<tk2dSprite>().color = warmColor;
				image_digits.color = warmColor;
				timerDisplay.ColorDisplay(new Color(1,0.98039216f, 0.88627451f,1));
			}
			else
			{
				tween1 = null;
				tween1 = new GoTween(image_digits, 0.5f, new GoTweenConfig().colorProp("color", warmColor));
				tween1.autoRemoveOnComplete = true;
				Go.addTween(tween1);
				tweenLine = null;
				tweenLine = new GoTween(line.GetComponent<tk2dSprite>(), 0.5f, new GoTweenConfig().colorProp("color", warmColor));
				tweenLine.autoRemoveOnComplete = true;
				Go.addTween(tweenLine);
				tweenLine1 = null;
				tweenLine1 = new GoTween(lineResults1.GetComponent<tk2dSprite>(), 0.5f, new GoTweenConfig().colorProp("color", warmColor));
				tweenLine1.autoRemoveOnComplete = true;
				Go.addTween(tweenLine1);
				tweenLine2 = null;
				tweenLine2 = new GoTween(lineResults2.GetComponent<tk2dSprite>(), 0.5f, new GoTweenConfig().colorProp("color", warmColor));
				tweenLine2.autoRemoveOnComplete = true;
				Go.addTween(tweenLine2);
				
				timerDisplay.ColorDisplay(new Color(1,0.98039216f, 0.88627451f,1), 0.5f);
			}
		}
		else
		{
			btnComplexPlayStop.buttonDownSprite = "btn_playA";
			btnComplexPlayStop.buttonUpSprite = "btn_play";
			btnComplexPlayStop.buttonPressedSprite = "btn_playA";
			btnComplexPlayStop.UpdateSpriteIds();
			
			if (btnComplexSplitLap.sprite != null)
			{
				// Split/lap is dimmed while stopped because pressing it then only pulses the play
				// button.
				btnComplexSplitLap.sprite.color = new Color(1, 1, 1, 0.3f);
			}	
						
			if (instant)
			{
				line.GetComponent<tk2dSprite>().color = warmColor;
				lineResults1.GetComponent<tk2dSprite>().color = warmColor;
				lineResults2.GetComponent<tk2dSprite>().color = warmColor;
				timerDisplaySmallComplex.ColorDisplay(new Color(1,0.98039216f, 0.88627451f,1));
				timerDisplayComplex.ColorDisplay(new Color(1,0.98039216f, 0.88627451f,1));
				
				// The loop bound of 3 relies on the four-entry cell arrays.
				for (int i = 0; i <= 3; i++)
				{
					cellNumTxt[i].color = warmColor;
					cellDisplay[i].ColorDisplay(warmColor);
					cellLineTxt[i].color = warmColor;
				}
				cellCopyTxt.color = warmColor;
			}
			else
			{
				tweenLine = null;
				tweenLine = new GoTween(line.GetComponent<tk2dSprite>(), 0.5f, new GoTweenConfig().colorProp("color", warmColor));
				tweenLine.autoRemoveOnComplete = true;
				Go.addTween(tweenLine);
				tweenLine1 = null;
				tweenLine1 = new GoTween(lineResults1.GetComponent<tk2dSprite>(), 0.5f, new GoTweenConfig().colorProp("color", warmColor));
				tweenLine1.autoRemoveOnComplete = true;
				Go.addTween(tweenLine1);
				tweenLine2 = null;
				tweenLine2 = new GoTween(lineResults2.GetComponent<tk2dSprite>(), 0.5f, new GoTweenConfig().colorProp("color", warmColor));
				tweenLine2.autoRemoveOnComplete = true;
				Go.addTween(tweenLine2);
				
				timerDisplayComplex.ColorDisplay(new Color(1,0.98039216f, 0.88627451f,1), 0.5f);
				timerDisplaySmallComplex.ColorDisplay(new Color(1,0.98039216f, 0.88627451f,1), 0.5f);
				for (int i = 0; i <= 3; i++)
				{
					TextMesh t = cellNumTxt[i];
					// These per-cell tweens are not stored in fields, so CancelAllTweens cannot
					// remove them.
					Go.addTween(new GoTween(t, 0.5f, new GoTweenConfig().colorProp("color", warmColor)) { autoRemoveOnComplete = true });
					cellDisplay[i].ColorDisplay(warmColor, 0.5f);
					TextMesh l = cellLineTxt[i];
					Go.addTween(new GoTween(l, 0.5f, new GoTweenConfig().colorProp("color", warmColor)) { autoRemoveOnComplete = true });
				}

				// In the complex view, tween1 holds the copy-text tween rather than the
				// digits-image tween used in the simple view.
				tween1 = null;
				tween1 = new GoTween(cellCopyTxt, 0.5f, new GoTweenConfig().colorProp("color", warmColor));
				tween1.autoRemoveOnComplete = true;
				Go.addTween(tween1);
			}
		}
	}

	/// <summary>
	/// Running look, mirroring toWarm: reset buttons dimmed to alpha 0.3 with the cold up sprite,
	/// stop artwork on the play/stop button, the split/lap button at full opacity, and cold
	/// colours. The pressed and down sprites of the reset buttons stay the warm "A" ones in both
	/// states.
	/// </summary>
	public void toCold(bool instant)
	{
		CancelAllTweens();
		
		btnReset.buttonDownSprite = "btn_reset_warmA";
		btnReset.buttonUpSprite = "btn_reset_cold";
		btnReset.buttonPressedSprite = "btn_reset_warmA";
		btnReset.UpdateSpriteIds();
		if (btnReset.sprite != null)
		{
			btnReset.sprite.color = new Color(1, 1, 1, 0.3f);
		}
		
		btnReset1.buttonDownSprite = "btn_reset_warmA";
		btnReset1.buttonUpSprite = "btn_reset_cold";
		btnReset1.buttonPressedSprite = "btn_reset_warmA";
		btnReset1.UpdateSpriteIds();
		if (btnReset1.sprite != null)
		{
			btnReset1.sprite.color = new Color(1, 1, 1, 0.3f);
		}
		
		btnReset2.buttonDownSprite = "btn_reset_warmA";
		btnReset2.buttonUpSprite = "btn_reset_cold";
		btnReset2.buttonPressedSprite = "btn_reset_warmA";
		btnReset2.UpdateSpriteIds();
		if (btnReset2.sprite != null)
		{
			btnReset2.sprite.color = new Color(1, 1, 1, 0.3f);
		}
		
		Color coldColor = new Color(0.18431373f, 1, 0.99607843f,1);
		if (timer.timerSubType == TimerSubType.SimpleStopwatch)
		{
			btnPlayStop.buttonDownSprite = "btn_stopA";
			btnPlayStop.buttonUpSprite = "btn_stop";
			btnPlayStop.buttonPressedSprite = "btn_stopA";
			btnPlayStop.UpdateSpriteIds();

			if (instant)
			{
				line.GetComponent<tk2dSprite>().color = coldColor;
				lineResults1.GetComponent<tk2dSprite>().color = coldColor;
				lineResults2.GetComponent<tk2dSprite>().color = coldColor;
				image_digits.color = coldColor;
				timerDisplay.ColorDisplay(new Color(0.70588237f, 0.98039216f, 1, 1));
			}
			else
			{
				tween1 = null;
				tween1 = new GoTween(image_digits, 0.5f, new GoTweenConfig().colorProp("color", coldColor));
				tween1.autoRemoveOnComplete = true;
				Go.addTween(tween1);
				tweenLine = null;
				tweenLine = new GoTween(line.GetComponent<tk2dSprite>(), 0.5f, new GoTweenConfig().colorProp("color", coldColor));
				tweenLine.autoRemoveOnComplete = true;
				Go.addTween(tweenLine);
				tweenLine1 = null;
				tweenLine1 = new GoTween(lineResults1.GetComponent<tk2dSprite>(), 0.5f, new GoTweenConfig().colorProp("color", coldColor));
				tweenLine1.autoRemoveOnComplete = true;
				Go.addTween(tweenLine1);
				tweenLine2 = null;
				tweenLine2 = new GoTween(lineResults2.GetComponent<tk2dSprite>(), 0.5f, new GoTweenConfig().colorProp("color", coldColor));
				tweenLine2.autoRemoveOnComplete = true;
				Go.addTween(tweenLine2);
				
				timerDisplay.ColorDisplay(new Color(0.70588237f, 0.98039216f, 1, 1),0.5f);
			}
		}
		else
		{
			btnComplexPlayStop.buttonDownSprite = "btn_stopA";
			btnComplexPlayStop.buttonUpSprite = "btn_stop";
			btnComplexPlayStop.buttonPressedSprite = "btn_stopA";
			btnComplexPlayStop.UpdateSpriteIds();
			
			if (btnComplexSplitLap.sprite != null)
			{
				btnComplexSplitLap.sprite.color = new Color(1, 1, 1, 1);
			}
			
			if (instant)
			{
				line.GetComponent<tk2dSprite>().color = coldColor;
				lineResults1.GetComponent<tk2dSprite>().color = coldColor;
				lineResults2.GetComponent<tk2dSprite>().color = coldColor;
				timerDisplayComplex.ColorDisplay(new Color(0.70588237f, 0.98039216f, 1, 1));
				timerDisplaySmallComplex.ColorDisplay(new Color(0.70588237f, 0.98039216f, 1, 1));
				
				for (int i = 0; i <= 3; i++)
				{
					cellNumTxt[i].color = coldColor;
					cellDisplay[i].ColorDisplay(coldColor);
					cellLineTxt[i].color = coldColor;
				}
				cellCopyTxt.color = coldColor;
			}
			else
			{
				tweenLine = null;
				tweenLine = new GoTween(line.GetComponent<tk2dSprite>(), 0.5f, new GoTweenConfig().colorProp("color", coldColor));
				tweenLine.autoRemoveOnComplete = true;
				Go.addTween(tweenLine);
				tweenLine1 = null;
				tweenLine1 = new GoTween(lineResults1.GetComponent<tk2dSprite>(), 0.5f, new GoTweenConfig().colorProp("color", coldColor));
				tweenLine1.autoRemoveOnComplete = true;
				Go.addTween(tweenLine1);
				tweenLine2 = null;
				tweenLine2 = new GoTween(lineResults2.GetComponent<tk2dSprite>(), 0.5f, new GoTweenConfig().colorProp("color", coldColor));
				tweenLine2.autoRemoveOnComplete = true;
				Go.addTween(tweenLine2);
				
				timerDisplayComplex.ColorDisplay(new Color(0.70588237f, 0.98039216f, 1, 1),0.5f);
				timerDisplaySmallComplex.ColorDisplay(new Color(0.70588237f, 0.98039216f, 1, 1),0.5f);
				for (int i = 0; i <= 3; i++)
				{
					TextMesh t = cellNumTxt[i];
					Go.addTween(new GoTween(t, 0.5f, new GoTweenConfig().colorProp("color", coldColor)) { autoRemoveOnComplete = true });
					cellDisplay[i].ColorDisplay(coldColor, 0.5f);
					TextMesh l = cellLineTxt[i];
					Go.addTween(new GoTween(l, 0.5f, new GoTweenConfig().colorProp("color", coldColor)) { autoRemoveOnComplete = true });
				}

				tween1 = null;
				tween1 = new GoTween(cellCopyTxt, 0.5f, new GoTweenConfig().colorProp("color", coldColor));
				tween1.autoRemoveOnComplete = true;
				Go.addTween(tween1);
			}
		}
	}
	
	/// <summary>
	/// Rebuilds every hour mark from the elapsed whole hours, for any case UpdateArrows cannot
	/// handle with a one-mark step.
	/// </summary>
	public void HourMarks_FromScratch()
	{
		int hour = (int) timer.display.TotalHours;
				
		// Beyond 12 hours the dial has wrapped, so all twelve marks are shown dimmed at alpha
		// 0.25.
		if (hour >= 13)
		{
			for (int i = 0; i <= 11; i++)
			{
				hourMarks[i].GetComponent<tk2dSprite>().color = new Color(0.27058825f, 1, 0.2784314f, 0.25f);
			}
		}
		else
		{
			for (int i = 1; i <= 11; i++)
			{
				hourMarks[i].GetComponent<tk2dSprite>().color = new Color(0.27058825f, 1, 0.2784314f, 1);
			}
			// Mark 0 is the 12 position, so it is drawn at full strength only once exactly 12
			// hours have passed; below that it stays dimmed.
			if (hour == 12)
			{
				hourMarks[0].GetComponent<tk2dSprite>().color = new Color(0.27058825f, 1, 0.2784314f, 1);
			}
			else
			{
				hourMarks[0].GetComponent<tk2dSprite>().color = new Color(0.27058825f, 1, 0.2784314f, 0.25f);
			}
		}
		
		for (int i = 0; i <= 11; i++)
		{
			bool showMark = true;
			// Mark i is shown when i <= hour. For example, hour 3 shows marks 0–3 and hides 4–11,
			// while hour 11 or more shows all of them.
			if (hour + 1 <= i)
			{
				showMark = false;
			}
			hourMarks[i].gameObject.SetActive(showMark);
		}
		
		prev_hour = hour;
	}
	
	
	/// <summary>
	/// Central redraw called on enable, on view switch and after reset. It resets scrolling, sets
	/// sprites for the subtype, shows one of the two views, refreshes the title and displays, and
	/// applies the cold or warm colours last so they reach the controls of the view now visible.
	/// </summary>
	public void Activate(bool instant)
	{
		resultsMargin = 0;
		switch (timer.timerSubType)
		{		
		case TimerSubType.SimpleStopwatch:
		// Unknown subtypes are drawn as simple; the split/lap button's sprites are left unchanged
		// in this case because that button belongs to the complex view.
		default:
			btnSwitchView.buttonDownSprite = "btn_simpleA";
			btnSwitchView.buttonUpSprite = "btn_simple";
			btnSwitchView.buttonPressedSprite = "btn_simpleA";
			btnSwitchView.UpdateSpriteIds();
			break;
		case TimerSubType.LapStopwatch:
			btnSwitchView.buttonDownSprite = "btn_lapA";
			btnSwitchView.buttonUpSprite = "btn_lap";
			btnSwitchView.buttonPressedSprite = "btn_lapA";
			btnSwitchView.UpdateSpriteIds();
				
			btnComplexSplitLap.buttonDownSprite = "btn_lapA";
			btnComplexSplitLap.buttonUpSprite = "btn_lap";
			btnComplexSplitLap.buttonPressedSprite = "btn_lapA";
			btnComplexSplitLap.UpdateSpriteIds();
			
			SwitchComplexViewAni("Lap time mode");
				
			break;
		case TimerSubType.SplitStopwatch:
			btnSwitchView.buttonDownSprite = "btn_splitA";
			btnSwitchView.buttonUpSprite = "btn_split";
			btnSwitchView.buttonPressedSprite = "btn_splitA";
			btnSwitchView.UpdateSpriteIds();
			
			btnComplexSplitLap.buttonDownSprite = "btn_splitA";
			btnComplexSplitLap.buttonUpSprite = "btn_split";
			btnComplexSplitLap.buttonPressedSprite = "btn_splitA";
			btnComplexSplitLap.UpdateSpriteIds();
				
			SwitchComplexViewAni("Split time mode");
						
			break;
		}
		
		if (timer.timerSubType == TimerSubType.SimpleStopwatch)
		{
			viewSimple.gameObject.SetActive(true);
			viewComplex.gameObject.SetActive(false);
		}
		else
		{
			viewSimple.gameObject.SetActive(false);
			viewComplex.gameObject.SetActive(true);
		}
		
		// Forces the minute hand to be redrawn on the next UpdateArrows; prev_sec and prev_hour
		// are left as they are.
		prev_min = -1;
		
		// The name is trimmed to fit 340 units with a ".." suffix, and the same text goes to the
		// shadow so the two stay matched.
		string txt = Str.TrimText(timer.timerName, txtTitle, 340f, "..");
		txtTitleShadow.text = txt;
		txtTitle.text = txt;
		
		// The timer is updated before the displays and hands read it.
		timer.UpdateTimer(true);

		timerDisplay.UpdateDisplay(timer);
		timerDisplayComplex.UpdateDisplay(timer);
		timerDisplaySmallComplex.UpdateDisplayFromPast(timer);
	
		UpdateArrows();
		UpdateResults();
		
		if (timer.state == TimerState.Playing)
		{
			toCold(instant);
		}
		else
		{
			toWarm(instant);
		}
		
	}
	
	/// <summary>
	/// Fills the four cells newest first, starting from resultsMargin, and toggles the two edge
	/// lines that show whether the list is at its newest or oldest end.
	/// </summary>
	private void UpdateResults()
	{
		for (int i = 0; i < 4; i++)
		{
			// Cells beyond the number of stored results are blanked, so with two results only
			// cells 0 and 1 show values.
			if (i >= timer.stopwatchList.Count)
			{
				cellNumTxt[i].text = string.Empty;
				cellDisplay[i].gameObject.SetActive(false);
				cellLineTxt[i].text = string.Empty;
			}
			else
			{
				// [0] [1] [2] [3]
				// resultsMargin: 0...count-4
				// start  =  count-1-resultsMargin
				// num1:  = start - 0
				// num2:  = start - 1
				// num3:  = start - 2
				// num4:  = start - 3
				int index1 = timer.stopwatchList.Count - i - 1 - resultsMargin;
				// Worked example: with 6 results and resultsMargin 1, cells 0–3 use indices 4, 3,
				// 2, 1 and show 005, 004, 003, 002.
				int num = index1 + 1;
				cellNumTxt[i].text = num.ToString("D3") + ""; // (123) for example
				cellDisplay[i].gameObject.SetActive(true);
				// Lap mode shows each result's lap time; split mode shows the stored value
				// directly.
				if (timer.timerSubType == TimerSubType.LapStopwatch)
				{
					cellDisplay[i].UpdateDisplayFromSeconds(timer.StopwatchLapTime(index1));	
				}
				else
				{
					cellDisplay[i].UpdateDisplayFromSeconds(timer.stopwatchList[index1]);	
				}
				cellLineTxt[i].text = ". . . . . . . . . . . . . . . .";
			}
		}
		
		if (timer.stopwatchList.Count == 0)
		{
			btnComplexCopy.gameObject.SetActive(false);
			lineResults1.gameObject.SetActive(true);
			lineResults2.gameObject.SetActive(true);
		}
		else
		{
			btnComplexCopy.gameObject.SetActive(true);
			if (resultsMargin == 0)
			{
				// lineResults2 is shown only when the newest result is in the top cell.
				lineResults2.gameObject.SetActive(true);
			}
			else
			{
				lineResults2.gameObject.SetActive(false);
			}
			// lineResults1 is shown once the oldest result is in view. With fewer than five
			// results count-4 is at most 0, so it is always shown.
			if (resultsMargin >= timer.stopwatchList.Count - 4)
			{
				lineResults1.gameObject.SetActive(true);
			}
			else
			{
				lineResults1.gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Runs every frame and redraws only the active view; scrolling is read only in the complex
	/// view.
	/// </summary>
	private void Update()
	{
		if(timer.timerSubType == TimerSubType.SimpleStopwatch)
		{
			timerDisplay.UpdateDisplay(timer);
			UpdateArrows();
		}
		else
		{
			timerDisplayComplex.UpdateDisplay(timer);
			timerDisplaySmallComplex.UpdateDisplayFromPast(timer);
			
			float mouseY = Camera.main.ScreenToWorldPoint(Input.mousePosition).y;
			float centerY = areaCells.position.y; // with buttons
	
			// Continue swiping
			if (Input.GetMouseButtonDown(0))
			{
				// A press counts only inside a band from 15 units below to 27 units above the
				// cells area. Pressing outside it clears any drag in progress.
				if (mouseY > centerY - 15f && mouseY < centerY + 27f)
				{
					if (!swiping) // first swipe
					{
						swipePos = mouseY;
					}
					swiping = true;
				}
				else
				{
					swiping = false;
					swipePos = -1000;
				}
			}
			
			// Finger up - stop swiping
			if (Input.GetMouseButtonUp(0))
			{
				swiping = false;
				swipePos = -1000;
			}
			
			if (swiping && swipePos != -1000)
			{
				// Each 7 world units of drag move the list one row, and the anchor jumps to the
				// pointer so the next step needs another 7. Dragging up goes toward newer results
				// (lower margin); dragging down goes toward older ones.
				if (mouseY - swipePos >= 7f)
				{
					swipePos = mouseY;
					resultsMargin--;
					if (resultsMargin < 0) resultsMargin = 0;
					UpdateResults();
				}
				else if (mouseY - swipePos <= -7f)
				{
					swipePos = mouseY;
					resultsMargin++;
					// The upper clamp runs first and the lower one after it. With 3 results,
					// count-4 is -1, which then becomes 0, so a short list never scrolls.
					if (resultsMargin > timer.stopwatchList.Count - 4) resultsMargin = timer.stopwatchList.Count - 4;
					if (resultsMargin < 0) resultsMargin = 0;
					UpdateResults();
				}
			}
		}
	}

	/// <summary>
	/// Turns the hands and updates the hour marks from the timer's displayed time, doing work only
	/// when a value has changed since the last call.
	/// </summary>
	private void UpdateArrows()
	{
		// The fraction keeps the second hand moving smoothly, while the minute hand below moves
		// only on whole minutes.
		float fSeconds = timer.display.Seconds + timer.display.Milliseconds/1000f;
		int iMinutes = timer.display.Minutes;
		int iHours = (int) timer.display.TotalHours;
		
		if (prev_min != iMinutes)
		{
			// 360° / 60 = 6° per unit, and the negative angle turns the hand clockwise. For
			// example, 15.5 s gives -93°.
			arrowMin.localRotation = Quaternion.Euler(0, 0, -6*iMinutes);
			prev_min = iMinutes;
		}
		
		if (prev_sec != fSeconds)
		{
			arrowSec.localRotation = Quaternion.Euler(0, 0, -6*fSeconds);
			prev_sec = fSeconds;
		}
		

		if (iHours != prev_hour)
		{
		// A step of exactly one hour into 1–11 only pops in the new mark and relies on the colours
		// the last full rebuild left. Hour 0, 12 and beyond, jumps, and going back after a reset
		// all rebuild. From the starting prev_hour of -1, hour 0 counts as a step of one but still
		// rebuilds.
		if (iHours == prev_hour+1)
		{
			if (iHours > 0 && iHours <= 11)
			{
				Transform t1 = hourMarks[iHours];
				t1.gameObject.SetActive(true);
				// The pop grows the mark from 0.5 to 2 over 0.15 s, then shrinks it back to 1 from
				// 0.2 s.
				t1.localScale = new Vector3(0.5f, 0.5f, 0.5f);
				GoTweenFlow t1_tweenHourMark = new GoTweenFlow();
				t1_tweenHourMark.autoRemoveOnComplete = true;
				t1_tweenHourMark.insert (0f, 
					new GoTween(t1, 0.15f, new GoTweenConfig().scale(new Vector3(2, 2, 2)))
				);
				t1_tweenHourMark.insert (0.2f, 
					new GoTween(t1, 0.15f, new GoTweenConfig().scale(new Vector3(1, 1, 1))
					.onComplete(objX => {
					}))
					);
				t1_tweenHourMark.play();
			}
			else
			{
				HourMarks_FromScratch(); // 12 -> 0
			}
			
		}
		else
		{
			HourMarks_FromScratch();
		}
		}
		// Recorded on every path so the next call compares against this frame's hour.
		prev_hour = iHours;
	}
}
