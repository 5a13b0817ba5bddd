/*
 * Drives the full-screen clock view of the timer currently selected in TimerEngine. A ring of 12
 * hour marks and 60 second marks is built once and then shown or hidden to match the remaining
 * time, and a minute mask fills as a fraction of an hour. Start wires the buttons and lays out the
 * scene, and OnEnable rebinds the timer and calls Activate to rebuild every visual. Update then
 * tracks per-frame changes: it pops marks away one step at a time, and after the timer is done it
 * runs the finish, pulse and blink effects. Colour schemes switch between warm (paused or reset),
 * cold (playing) and red (done).
 */
using UnityEngine;

public class KitchenController : MonoBehaviour
{
	public Transform prefabHourMark;
	public Transform prefabSecMark;
	public Transform title;
	public Transform line;
	public Transform objectContainer;
	public tk2dSprite imgFill_min;
	public tk2dSprite imgRound1;
	public tk2dSprite imgRound2;
	public ControlButton btnClose;
	public ControlButton btnPlayStop;
	public ControlButton btnReset;
	public ControlButton btnReset1;
	private BaseTimer timer;
	public TimerDisplay timerDisplay;
	public IndicatorMask timerMask_hour1;
	public IndicatorMask timerMask_hour2;
	public IndicatorMask timerMask_min;
	public TextMesh txtTitle;
	public TextMesh txtTitleShadow;
	
	/// <summary>
	/// One mark per hour position and one per second position; index 0 sits at twelve o'clock.
	/// </summary>
	private Transform[] hourMarks = new Transform[12];
	private Transform[] secMarks = new Transform[60];
	/// <summary>
	/// Set once Finish has run for the current Done state, so Update does not replay it every
	/// frame.
	/// </summary>
	private bool finished = false;
	/// <summary>
	/// True once the done-blinking phase has ended and the red scheme has been applied.
	/// </summary>
	private bool blinkingDone = false;
	
	private GoTween tween1;
	private GoTween tween2;
	private GoTween tween3;
	private GoTween tweenLine;
	
	private GoTweenFlow tweenFlowStart;
	/// <summary>
	/// Seconds accumulated while Done; when it reaches 2 the play/stop button pulses and it
	/// restarts at 0.
	/// </summary>
	private float stopAnimation = 0.0f;
	
	/// <summary>
	/// -1 means nothing is recorded yet, so the first comparison always counts as a change.
	/// </summary>
	private int prev_sec = -1;
	private int prev_hour = -1;
	/// <summary>
	/// Highest blink trigger value used so far, on the shifted scale computed in Update; -1 lets
	/// the first blink fire.
	/// </summary>
	private int secondsPast = -1;
	/// <summary>
	/// Stays 0 until Start computes it, so the first OnEnable, which runs before Start, skips the
	/// scale-in tween.
	/// </summary>
	private float newObjectScale = 0;
	
	/// <summary>
	/// Removes the colour tweens started by toWarm, toCold or toRed, so a new scheme does not run
	/// against an older one that is still animating.
	/// </summary>
	private void CancelAllTweens()
	{
		if (tween1 != null) Go.removeTween(tween1);
		if (tween2 != null) Go.removeTween(tween2);
		if (tween3 != null) Go.removeTween(tween3);
		if (tweenLine != null) Go.removeTween(tweenLine);
	}
	
	private void OnEnable()
	{
		TimerEngine e = TimerEngine.Instance;
		// Rebinds on every enable because the selected timer can change while this view is hidden.
		timer = e.timers[e.currentTimerIndex];
		CreateMarksIfNeeded();
		Activate (true);
		
		if (newObjectScale != 0) {
			// Flattens the Y scale to 0 so the dial grows back to full height over 0.75 s.
			objectContainer.localScale = new Vector3(newObjectScale, 0, newObjectScale);
			GoTween tween = new GoTween(objectContainer, 0.75f, new GoTweenConfig().scale(newObjectScale, false));
			tween.autoRemoveOnComplete = true;
			Go.addTween(tween);
		}
		
		btnReset.gameObject.SetActive(false);
		btnReset1.gameObject.SetActive(true);
		
		btnClose.buttonDownSprite = "btn_closeA";
		btnClose.buttonUpSprite = "btn_close";
		btnClose.buttonPressedSprite = "btn_closeA";
		btnClose.UpdateSpriteIds();
	}
	
	private void OnDisable()
	{
		CancelAllTweens();
	}
	
	private void ResetAction()
	{
		// A running timer cannot be reset. The play/stop button pulses instead (0.9, then 1.2,
		// then 1 over about 0.7 s) to point the user at stopping first. Any previous pulse flow is
		// destroyed and the scale is reset to 1 so the pulses do not stack.
		if (timer.state == TimerState.Playing) {
			if (tweenFlowStart != null) {
				tweenFlowStart.destroy();
				tweenFlowStart = null;
			}
			btnPlayStop.transform.localScale = new Vector3(1, 1, 1);
			tweenFlowStart = new GoTweenFlow(new GoTweenCollectionConfig())
				.insert (0, new GoTween (btnPlayStop.transform, 0.1f, new GoTweenConfig().scale (new Vector3 (0.9f, 0.9f, 0.9f), false)))
					.insert (0.15f, new GoTween (btnPlayStop.transform, 0.30f, new GoTweenConfig().scale (new Vector3 (1.2f, 1.2f, 1.2f), false)))
					.insert (0.50f, new GoTween (btnPlayStop.transform, 0.20f, new GoTweenConfig().scale (new Vector3 (1f, 1f, 1f), false)));
			tweenFlowStart.autoRemoveOnComplete = true;
			tweenFlowStart.play ();
		} else {
			// Not playing, so the timer is cleared and the user is sent to the time editor.
			timer.Stop();
			timer.Reset();
			TimerEngine.Instance.ActivateView(TimerView.TimeEditor); 
		}
	}
	
	void Start () {
		btnClose.ButtonPressedEvent += delegate(ControlButton btn) {
			// Timers with an index below kBaseTimersCount return to the start view, and all others
			// return to the multi-timer list.
			if (TimerEngine.Instance.currentTimerIndex < TimerEngine.kBaseTimersCount) TimerEngine.Instance.ActivateView(TimerView.StartView);
			else TimerEngine.Instance.ActivateView(TimerView.MultiTimer);
		};
		btnPlayStop.ButtonPressedEvent += delegate(ControlButton btn) {
			if (timer.state == TimerState.Playing) {
				timer.Stop();
				toWarm(false);
			} else if (timer.state == TimerState.Paused || timer.state == TimerState.Reseted) {
				timer.Play ();
				toCold(false);
			} else if (timer.state == TimerState.Done) {
				timer.Stop();
				timer.Reset();
				// Finished timer: after the stop and reset, Activate re-reads the state so the
				// marks, colours and blink flags are rebuilt for the reset timer.
				Activate (false);
			}
		};
		btnReset.ButtonPressedEvent += delegate(ControlButton btn) {
			ResetAction();
		};
		btnReset1.ButtonPressedEvent += delegate(ControlButton btn) {
			ResetAction();
		};
		
		// Layout is anchored to the orthographic camera. The title is placed half its 18-unit
		// height below the top edge. Each later Y position and scale comes from
		// TimerEngine.LinearY, which is given the screen aspect and one figure paired with aspect
		// 0.75 and another paired with 0.5625.
		float topY = Camera.main.orthographicSize;
		float mainAspect = (float)Screen.width / (float)Screen.height;
		float titleHeight = 18;
		float titleY = topY - (titleHeight / 2);
		title.transform.position = new Vector3(0, titleY, -1);
		
		float objectY = TimerEngine.LinearY(mainAspect, 0.75f, 13.3f, 0.5625f, 17.2f);
		objectContainer.transform.position = new Vector3(0, objectY, 0);
		newObjectScale = TimerEngine.LinearY(mainAspect, 0.75f, 0.9f, 0.5625f, 1.2f);
		objectContainer.localScale = new Vector3(newObjectScale, newObjectScale, newObjectScale);
		
		float displayY = TimerEngine.LinearY(mainAspect, 0.75f, -46.1f, 0.5625f, -60.7f);
		timerDisplay.transform.position = new Vector3(-8.5f, displayY, 0);
		float newScale = TimerEngine.LinearY(mainAspect, 0.75f, 1.2f, 0.5625f, 1.2f);
		timerDisplay.transform.localScale = new Vector3(newScale, newScale, newScale);
		
		float lineY = TimerEngine.LinearY(mainAspect, 0.75f, -55.5f, 0.5625f, -74.9f);
		line.transform.position = new Vector3(0, lineY, -1);
		
		float buttonY = TimerEngine.LinearY(mainAspect, 0.75f, -65.4f, 0.5625f, -88.6f);
		btnReset.transform.position = new Vector3(0, buttonY, -1);
		
		CreateMarksIfNeeded();
		
		// Same scale-in as OnEnable; it is needed here because on the first enable newObjectScale
		// was still 0.
		if (newObjectScale != 0) {
			objectContainer.localScale = new Vector3(newObjectScale, 0, newObjectScale);
			GoTween tween = new GoTween(objectContainer, 0.75f, new GoTweenConfig().scale(newObjectScale, false));
			tween.autoRemoveOnComplete = true;
			Go.addTween(tween);
		}
	}
	
	private void CreateMarksIfNeeded()
	{
		// The marks are created only once; later enables reuse them.
		if (hourMarks[0] != null) return;
		
		const float radius = 31;
		const float hourMarkAngle = Mathf.PI / 6; // 30 grad
		
		for (int i = 0; i < 12; i++) {	
			
			hourMarks[i] = Instantiate(prefabHourMark, Vector3.zero, Quaternion.identity) as Transform;
			hourMarks[i].parent = objectContainer;
			// Sin feeds x and cos feeds y, so angle 0 points straight up and the marks run
			// clockwise. For example, i = 3 gives angle π/2 and the position (31, 0), i.e. three
			// o'clock.
			hourMarks[i].localPosition = new Vector3 (radius*Mathf.Sin(hourMarkAngle*i), radius*Mathf.Cos(hourMarkAngle*i), -5);
		}
		// The twelve o'clock mark gets its own sprite and white tint; Finish hides it when the
		// timer is done.
		hourMarks[0].GetComponent<tk2dSprite>().color = Color.white;
		hourMarks[0].GetComponent<tk2dSprite>().SetSprite ("hour_mark0");

		const float radius2 = 36;
		const float min_angle = Mathf.PI / 30f;
		
		for (int i = 0; i < 60; i++) {	
			secMarks[i] = Instantiate(prefabSecMark, Vector3.zero, Quaternion.identity) as Transform;
			secMarks[i].parent = objectContainer;
			secMarks[i].localPosition = new Vector3 (radius2*Mathf.Sin(min_angle*i), radius2*Mathf.Cos(min_angle*i), -5);
		}
	}
	
	/// <summary>
	/// Paused or reset look: a play icon, fully opaque warm reset buttons, and a cream tint on the
	/// dial, line and display. With instant the colours are set directly; otherwise they fade over
	/// 0.5 s.
	/// </summary>
	public void toWarm(bool instant)
	{
		CancelAllTweens();
		
		btnPlayStop.buttonDownSprite = "btn_playA";
		btnPlayStop.buttonUpSprite = "btn_play";
		btnPlayStop.buttonPressedSprite = "btn_playA";
		btnPlayStop.UpdateSpriteIds();
		
		btnReset.buttonDownSprite = "btn_reset_warmA";
		btnReset.buttonUpSprite = "btn_reset_warm";
		btnReset.buttonPressedSprite = "btn_reset_warmA";
		btnReset.UpdateSpriteIds();
		if (btnReset.sprite != null) btnReset.sprite.color = new Color(1, 1, 1, 1);
		
		btnReset1.buttonDownSprite = "btn_reset_warmA";
		btnReset1.buttonUpSprite = "btn_reset_warm";
		btnReset1.buttonPressedSprite = "btn_reset_warmA";
		btnReset1.UpdateSpriteIds();
		if (btnReset1.sprite != null) btnReset1.sprite.color = new Color(1, 1, 1, 1);
		
		Color col = new Color(255 / 255.0f, 250 / 255.0f, 214 / 255.0f, 1);
		if (instant) {
			imgFill_min.color = col;
			imgRound1.color = col;
			imgRound2.color = col;
			line.GetComponent<tk2dSprite>().color = col;
			timerDisplay.ColorDisplay(new Color(255 / 255.0f, 250 / 255.0f, 226 / 255.0f, 1));
		} else {		
			tween1 = null;
			tween1 = new GoTween(imgFill_min, 0.5f, new GoTweenConfig().colorProp("color", col));
			tween1.autoRemoveOnComplete = true;
			Go.addTween(tween1);
			
			tween2 = null;
			tween2 = new GoTween(imgRound1, 0.5f, new GoTweenConfig().colorProp("color", col));
			tween2.autoRemoveOnComplete = true;
			Go.addTween(tween2);
			
			tween3 = null;
			tween3 = new GoTween(imgRound2, 0.5f, new GoTweenConfig().colorProp("color", col));
			tween3.autoRemoveOnComplete = true;
			Go.addTween(tween3);
			
			tweenLine = null;
			tweenLine = new GoTween(line.GetComponent<tk2dSprite>(), 0.5f, new GoTweenConfig().colorProp("color", col));
			tweenLine.autoRemoveOnComplete = true;
			Go.addTween(tweenLine);
			
			timerDisplay.ColorDisplay(new Color(255 / 255.0f, 250 / 255.0f, 226 / 255.0f, 1), 0.5f);
		}
	}
	
	/// <summary>
	/// Running look: a stop icon, and reset buttons with the cold sprite at 30% alpha because reset
	/// is refused while playing (see ResetAction). The dial turns cyan, directly or over 0.5 s.
	/// </summary>
	public void toCold(bool instant)
	{
		CancelAllTweens();
		
		btnPlayStop.buttonDownSprite = "btn_stopA";
		btnPlayStop.buttonUpSprite = "btn_stop";
		btnPlayStop.buttonPressedSprite = "btn_stopA";
		btnPlayStop.UpdateSpriteIds();
		
		btnReset.buttonDownSprite = "btn_reset_warmA";
		btnReset.buttonUpSprite = "btn_reset_cold";
		btnReset.buttonPressedSprite = "btn_reset_warmA";
		btnReset.UpdateSpriteIds();
		if (btnReset.sprite != null) btnReset.sprite.color = new Color(1, 1, 1, 0.3f);
		
		btnReset1.buttonDownSprite = "btn_reset_warmA";
		btnReset1.buttonUpSprite = "btn_reset_cold";
		btnReset1.buttonPressedSprite = "btn_reset_warmA";
		btnReset1.UpdateSpriteIds();
		if (btnReset1.sprite != null) btnReset1.sprite.color = new Color(1, 1, 1, 0.3f);
		
		Color col = new Color(47 / 255.0f, 255 / 255.0f, 254 / 255.0f, 1);
		if (instant) {
			imgFill_min.color = col;
			imgRound1.color = col;
			imgRound2.color = col;
			line.GetComponent<tk2dSprite>().color = col;
			timerDisplay.ColorDisplay(new Color(180 / 255.0f, 250 / 255.0f, 255 / 255.0f, 1));
		} else {
			tween1 = null;
			tween1 = new GoTween(imgFill_min, 0.5f, new GoTweenConfig().colorProp("color", col));
			tween1.autoRemoveOnComplete = true;
			Go.addTween(tween1);
			
			tween2 = null;
			tween2 = new GoTween(imgRound1, 0.5f, new GoTweenConfig().colorProp("color", col));
			tween2.autoRemoveOnComplete = true;
			Go.addTween(tween2);
			
			tween3 = null;
			tween3 = new GoTween(imgRound2, 0.5f, new GoTweenConfig().colorProp("color", col));
			tween3.autoRemoveOnComplete = true;
			Go.addTween(tween3);
			
			tweenLine = null;
			tweenLine = new GoTween(line.GetComponent<tk2dSprite>(), 0.5f, new GoTweenConfig().colorProp("color", col));
			tweenLine.autoRemoveOnComplete = true;
			Go.addTween(tweenLine);
			
			timerDisplay.ColorDisplay(new Color(180 / 255.0f, 250 / 255.0f, 255 / 255.0f, 1), 0.5f);
		}
	}
	
	/// <summary>
	/// Done look: red reset sprites plus a pink line and display. The dial fill and rings keep
	/// their current colour, and tween1 is reused for the line fade.
	/// </summary>
	public void toRed(bool instant)
	{
		CancelAllTweens();
		
		btnReset.buttonDownSprite = "btn_reset_redA";
		btnReset.buttonUpSprite = "btn_reset_red";
		btnReset.buttonPressedSprite = "btn_reset_redA";
		btnReset.UpdateSpriteIds();
		
		btnReset1.buttonDownSprite = "btn_reset_redA";
		btnReset1.buttonUpSprite = "btn_reset_red";
		btnReset1.buttonPressedSprite = "btn_reset_redA";
		btnReset1.UpdateSpriteIds();

		Color col = new Color(255 / 255.0f, 163 / 255.0f, 227 / 255.0f, 1);
		if (instant) {
			line.GetComponent<tk2dSprite>().color = col;
			timerDisplay.ColorDisplay(col);
		} else {
			tween1 = null;
			tween1 = new GoTween(line.GetComponent<tk2dSprite>(), 0.5f, new GoTweenConfig().colorProp("color", col));
			tween1.autoRemoveOnComplete = true;
			Go.addTween(tween1);
			timerDisplay.ColorDisplay(col, 0.5f);
		}
	}
	
	/// <summary>
	/// Shows only marks with an index below the current seconds. For example, 15 s leaves marks 0
	/// to 14 visible and 0 s hides all of them.
	/// </summary>
	public void SecondMarks_FromScratch () {
		int sec = timer.display.Seconds;
		for (int i = 0; i < 60; i++) {	
			bool active = true;
			if (sec <= i) active = false;
			secMarks[i].gameObject.SetActive(active);
		}
		prev_sec = sec;
	}
	
	/// <summary>
	/// Shows marks 0 to hour, with hour capped at 11. For example, 2 whole hours shows marks 0, 1
	/// and 2. prev_hour ends up holding the capped value.
	/// </summary>
	public void HourMarks_FromScratch () {
		int hour = (int)timer.display.TotalHours;
		prev_hour = hour;
		if (hour > 11) hour = 11;
		for (int i = 0; i < 12; i++) {	
			bool active = true;
			if (hour+1 <= i) active = false;
			hourMarks[i].gameObject.SetActive(active); 
		}
		prev_hour = hour;
	}
	
	public void Activate (bool instant) {
		// The timer name is trimmed to a width of 340 with a ".." suffix; the shadow text gets the
		// same string.
		string newText = Str.TrimText (timer.timerName, txtTitle, 340, "..");
		txtTitleShadow.text = newText;
		txtTitle.text = newText;
		// The timer is refreshed before the marks and display read timer.display.
		timer.UpdateTimer (true);
		SecondMarks_FromScratch();
		HourMarks_FromScratch();
		timerDisplay.UpdateDisplay(timer);
		
		int seconds = timer.display.Seconds;
		int minutes = timer.display.Minutes;
		// The mask fraction is minutes and seconds as a share of an hour. For example, 30 min 0 s
		// gives 1800 / 3600 = 0.5.
		timerMask_min.UpdateMesh((minutes * 60 + seconds) / 3600.0f);
		
		// Done uses the cold scheme first; the Done branch below then overrides the line and
		// display with red.
		if (timer.state == TimerState.Playing || timer.state == TimerState.Done) {
			toCold(instant);
		} else {
			toWarm(instant);
		}
		
		if (timer.state == TimerState.Done) {
			Finish (instant);
			finished = true;
			// Re-entering a view that is already done skips the blink phase: blinking is cancelled
			// and the red scheme is applied instantly.
			timerDisplay.cancelBlinking = true;
			
			secondsPast = -1;
			blinkingDone = true;
			timerDisplay.ColorDisplay(new Color(1, 188 / 255.0f, 188 / 255.0f, 1));
			toRed(true);
		} else {
			finished = false;
			secondsPast = -1;
			blinkingDone = false;
			timerDisplay.cancelBlinking = false;
		}
	}
	
	/// <summary>
	/// Reset buttons return to full opacity because reset is allowed again. The twelve o'clock mark
	/// is hidden, either at once or after a pop to double size and back.
	/// </summary>
	private void Finish (bool instant) {
		if (btnReset.sprite != null) btnReset.sprite.color = new Color(1, 1, 1, 1);
		if (btnReset1.sprite != null) btnReset1.sprite.color = new Color(1, 1, 1, 1);
		if (instant) {
			hourMarks[0].gameObject.SetActive(false); 
			return;
		}
		
		Transform hr = hourMarks[0];
		GoTweenFlow tween = new GoTweenFlow();
		tween.autoRemoveOnComplete = true;
		tween.insert(0, new GoTween(hr, 0.15f, new GoTweenConfig().scale(new Vector3(2, 2, 2), false)));
		tween.insert(0.2f, new GoTween(hr, 0.15f, new GoTweenConfig().scale(new Vector3(1, 1, 1), false).onComplete(objX => { hr.gameObject.SetActive(false); } )));
		tween.play ();
	}
	
	void Update () {
		timerDisplay.UpdateDisplay(timer);
		
		int seconds = timer.display.Seconds;
		int hour = (int)timer.display.TotalHours;
		int minutes = timer.display.Minutes;
		// A drop of exactly one second, or the 0 to 59 wrap into the next minute, is animated. Any
		// other jump, such as a reset or an edit, rebuilds the marks from scratch.
		if (seconds != prev_sec) {
			if (seconds == prev_sec - 1 || (prev_sec == 0 && seconds == 59)) {
				// On wrap all 60 marks are re-shown, and mark 59 then pops away, leaving 0 to 58,
				// which matches what SecondMarks_FromScratch gives for 59.
				if (prev_sec == 0 && seconds == 59) {
					for (int i = 0; i < 60; i++) {	
						secMarks[i].gameObject.SetActive(true);
					}
				}
				if (seconds >= 0) {
					// Going from 15 to 14 pops mark 14 and then hides it, leaving 0 to 13 visible,
					// the same result as a rebuild at 14 s.
					Transform secMark = secMarks[seconds];
					GoTweenFlow tween = new GoTweenFlow();
					tween.autoRemoveOnComplete = true;
					tween.insert(0, new GoTween(secMark, 0.15f, new GoTweenConfig().scale(new Vector3(2, 2, 2), false)));
					tween.insert(0.2f, new GoTween(secMark, 0.15f, new GoTweenConfig().scale(new Vector3(1, 1, 1), false).onComplete(objX => { secMark.gameObject.SetActive(false); } )));
					tween.play ();
				}
			} else {
				SecondMarks_FromScratch();
			}
			
			timerMask_min.UpdateMesh((minutes * 60 + seconds) / 3600.0f);
			
			prev_sec = seconds;
		}
		
		if (hour != prev_hour) {
			// A single-hour drop hides mark hour + 1 (3 to 2 hides mark 3). Only hours up to 10
			// are animated; higher values fall back to a full rebuild, which caps at 11.
			if (hour == prev_hour - 1 && hour <= 10) {
				if (hour >= 0) {
					Transform hr = hourMarks[hour + 1];
					GoTweenFlow tween = new GoTweenFlow();
					tween.autoRemoveOnComplete = true;
					tween.insert(0, new GoTween(hr, 0.15f, new GoTweenConfig().scale(new Vector3(2, 2, 2), false)));
					tween.insert(0.2f, new GoTween(hr, 0.15f, new GoTweenConfig().scale(new Vector3(1, 1, 1), false).onComplete(objX => { hr.gameObject.SetActive(false); } )));
					tween.play ();
				}
			} else {
				HourMarks_FromScratch ();
			}
			prev_hour = hour;
		}
		
		if (timer.state == TimerState.Done && !finished) {
			Finish (false);
			finished = true;
		}
		
		if (timer.state == TimerState.Done) {
			// While done, the play/stop button pulses about every 2 s, inviting the user to reset.
			if (stopAnimation >= 2) {
				if (tweenFlowStart != null) {
					tweenFlowStart.destroy();
					tweenFlowStart = null;
				}
				btnPlayStop.transform.localScale = new Vector3(1, 1, 1);
				tweenFlowStart = new GoTweenFlow(new GoTweenCollectionConfig())
					.insert (0, new GoTween (btnPlayStop.transform, 0.1f, new GoTweenConfig().scale (new Vector3 (0.9f, 0.9f, 0.9f), false)))
						.insert (0.15f, new GoTween (btnPlayStop.transform, 0.30f, new GoTweenConfig().scale (new Vector3 (1.2f, 1.2f, 1.2f), false)))
						.insert (0.50f, new GoTween (btnPlayStop.transform, 0.20f, new GoTweenConfig().scale (new Vector3 (1f, 1f, 1f), false)));
				tweenFlowStart.autoRemoveOnComplete = true;
				tweenFlowStart.play ();
				
				stopAnimation = 0;
			} else stopAnimation += Time.deltaTime;
			
			if (!blinkingDone) {
				// pastInSec is measured from when the timer finished. From kTimerBlinkTime onward
				// the blinking ends and the red scheme fades in.
				int pastInSec = (int)timer.displayPast.TotalSeconds;
				if (pastInSec >= TimerEngine.kTimerBlinkTime) {
					blinkingDone = true;
					toRed(false);
				} else {
					// The value is shifted by 2, and a blink starts when it exceeds secondsPast +
					// 2 and is at most 8. Starting from -1, this fires at 0, 3 and 6 seconds past
					// (stored 2, 5 and 8). After that it would need more than 10, so it stops.
					pastInSec += 2;
					if (pastInSec > secondsPast && pastInSec > (secondsPast + 2) && pastInSec <= 8) {
						Color c1 = new Color(180 / 255.0f, 255 / 255.0f, 254 / 255.0f, 1);
						Color c2 = new Color(180 / 255.0f, 255 / 255.0f, 254 / 255.0f, 0.5f);
						timerDisplay.BlinkDisplay(c1, c2, 1.6f);
						secondsPast = pastInSec;
					}
				}
			}
		}
	}
}
