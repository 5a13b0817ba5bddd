/*
 * Drives the single-timer screen for the timer that TimerEngine marks as current. Start lays the
 * view out from the screen's aspect ratio and wires the buttons, and Update feeds the timer's time
 * and completion into the display and mask on every frame. Activate brings the whole view in line
 * with the timer's state. Its palette is warm while stopped and cold while playing or done, and it
 * turns red once a finished timer has blinked long enough. toWarm, toCold and toRed share the four
 * color tween fields and each cancels them first, so palette changes do not overlap.
 */
using System;
using UnityEngine;

public class CountdownController : MonoBehaviour
{
	public Transform title;
	public Transform line;

	public Transform objectContainer;
	public tk2dSprite imgFill;
	public tk2dSprite imgRound1;
	public tk2dSprite imgRound2;

	public ControlButton btnClose;
	public ControlButton btnType;
	public ControlButton btnPlayStop;
	public ControlButton btnReset;
	public ControlButton btnReset1;

	/// <summary>
	/// Read again on every OnEnable, so the screen follows whichever timer index is current when it
	/// is shown.
	/// </summary>
	BaseTimer timer;
	public TimerDisplay timerDisplay;
	public IndicatorMask timerMask;
	public TextMesh txtTitle;
	public TextMesh txtTitleShadow;
	public TextMesh txtTypeHint;
	/// <summary>
	/// Lets Update call Finish once per Done state; Activate sets or clears it to match the timer.
	/// </summary>
	bool finished;
	/// <summary>
	/// Set once the blink phase is over, either when kTimerBlinkTime is reached or when the timer
	/// was already Done on activation, so toRed runs only once.
	/// </summary>
	bool blinkingDone;

	/// <summary>
	/// Palette tweens from the most recent toWarm, toCold or toRed call; toRed reuses tween1 for
	/// the line sprite.
	/// </summary>
	GoTween tween1;
	GoTween tween2;
	GoTween tween3;
	GoTween tweenLine;
	/// <summary>
	/// Type-hint animation; it is destroyed before a new one is built, so repeated presses restart
	/// the animation.
	/// </summary>
	GoTweenFlow tweenFlowComplex;
	/// <summary>
	/// Play/stop pulse, shared by ResetAction and Update.
	/// </summary>
	GoTweenFlow tweenFlowStart;
	/// <summary>
	/// Seconds accumulated while Done; reaching 2 fires a pulse and resets the count to 0.
	/// </summary>
	float stopAnimation;

	/// <summary>
	/// Zero until Start computes it; OnEnable runs before Start, so the first enable skips the
	/// unfold tween.
	/// </summary>
	float newObjectScale;
	/// <summary>
	/// Shifted second of the last blink, with -1 meaning no blink yet.
	/// </summary>
	int secondsPast = -1;

	/// <summary>
	/// Only the four palette tweens are removed; the hint and pulse flows keep running.
	/// </summary>
	private void CancelAllTweens()
	{
		if (tween1 != null) 
		{
			Go.removeTween (tween1);
		}
		if (tween2 != null) 
		{
			Go.removeTween (tween2);
		}
		if (tween3 != null) 
		{
			Go.removeTween (tween3);
		}
		if (tweenLine != null)
		{
			Go.removeTween (tweenLine);
		}

	}

	private void OnEnable()
	{
		// Syncs the view instantly, with no palette tween, for the timer current at this moment.
		var engine = TimerEngine.Instance;
		timer = engine.timers [engine.currentTimerIndex];
		Activate (true);

		txtTypeHint.gameObject.SetActive (false);

		// Flattens the container to zero Y scale, then tweens it back to uniform newObjectScale
		// over 0.75 s, so it unfolds vertically.
		if (newObjectScale != 0.0f)
		{
			objectContainer.localScale = new Vector3 (newObjectScale, 0.0f, newObjectScale);
			Go.addTween(new GoTween (objectContainer, 0.75f,  new GoTweenConfig ().scale(newObjectScale)) { autoRemoveOnComplete = true } );
		}

		// Only btnReset1 is shown here; btnReset is positioned in Start but kept hidden.
		btnReset.gameObject.SetActive (false);
		btnReset1.gameObject.SetActive (true);

		btnClose.buttonDownSprite = "btn_closeA";
		btnClose.buttonUpSprite = "btn_close";
		btnClose.buttonPressedSprite = "btn_closeA";
		btnClose.UpdateSpriteIds ();
	}

	private void OnDisable()
	{
		CancelAllTweens ();
	}

	/// <summary>
	/// A running timer cannot be reset: the press only pulses the play/stop button. The pulse
	/// scales it to 0.9 by 0.1 s, to 1.2 by 0.45 s and back to 1.0 by 0.7 s. Otherwise the timer is
	/// stopped, reset and handed to the TimeEditor view.
	/// </summary>
	private void ResetAction()
	{

		if (timer.state == TimerState.Playing) 
		{
			// Dropping the old flow and restoring scale 1 makes a quick second press start again
			// from normal size.
			if (tweenFlowStart != null) 
			{
				tweenFlowStart.destroy ();
				tweenFlowStart = null;
			}
			btnPlayStop.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
			tweenFlowStart = new GoTweenFlow (new GoTweenCollectionConfig ())
				.insert (0.0f, new GoTween (btnPlayStop.transform, 0.1f, new GoTweenConfig ().scale (new Vector3 (0.9f, 0.9f, 0.9f))))
				.insert (0.15f, new GoTween (btnPlayStop.transform, 0.3f, new GoTweenConfig ().scale (new Vector3 (1.2f, 1.2f, 1.2f))))
				.insert (0.50f, new GoTween (btnPlayStop.transform, 0.2f, new GoTweenConfig ().scale (new Vector3 (1.0f, 1.0f, 1.0f))))
				;
			tweenFlowStart.autoRemoveOnComplete = true;
			tweenFlowStart.play ();
		} 
		else 
		{
			timer.Stop ();
			timer.Reset ();
			TimerEngine.Instance.ActivateView (TimerView.TimeEditor);
		}
	}

	void Start()
	{
		// Flips the countdown mode and shows the hint. Activate then refreshes the type sprite,
		// the mask direction and the palette for the new mode.
		btnType.ButtonPressedEvent += (ControlButton a) => {
			timer.isCountdown = !timer.isCountdown;
			timer.SaveData (false);
		
			if (tweenFlowComplex != null) {
				tweenFlowComplex.destroy ();
				tweenFlowComplex = null;
			}

			if (timer.isCountdown)
				txtTypeHint.text = "Type: Countdown";
			else
				txtTypeHint.text = "Type: Countup";

			txtTypeHint.gameObject.SetActive (true);

			var col = new Color (1.0f, 1.0f, 1.0f, 1.0f);
			var col1 = new Color (1.0f, 1.0f, 1.0f, 0.0f);
			// The hint starts transparent at half size. It grows to 1.1 by 0.4 s, fades in from
			// 0.1 to 0.6 s and settles at 1.0 by 0.6 s. From 2.0 s it shrinks and fades out until
			// 2.8 s, and is then deactivated.
			txtTypeHint.color = col1;
			txtTypeHint.transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);

			tweenFlowComplex = new GoTweenFlow (new GoTweenCollectionConfig ())
				.insert (0.0f, new GoTween (txtTypeHint.transform, 0.4f, new GoTweenConfig ().scale (new Vector3 (1.1f, 1.1f, 1.1f))))
				.insert (0.1f, new GoTween (txtTypeHint, 0.5f, new GoTweenConfig ().colorProp ("color", col)))

				.insert (0.5f, new GoTween (txtTypeHint.transform, 0.1f, new GoTweenConfig ().scale (new Vector3 (1.0f, 1.0f, 1.0f))))

				.insert (2.0f, new GoTween (txtTypeHint.transform, 0.7f, new GoTweenConfig ().scale (new Vector3 (0.5f, 0.5f, 0.5f))))
				.insert (2.1f, new GoTween (txtTypeHint, 0.7f, new GoTweenConfig ().colorProp ("color", col1)))
				;

			tweenFlowComplex.autoRemoveOnComplete = true;
			tweenFlowComplex.setOnCompleteHandler (obj => {
				txtTypeHint.gameObject.SetActive (false);
			});
			tweenFlowComplex.play ();

			Activate (true);
		};

		btnClose.ButtonPressedEvent += (ControlButton a) => {
			// Indices from kBaseTimersCount upward belong to the multi-timer set that
			// DialogCluster also works on.
			if (TimerEngine.Instance.currentTimerIndex < TimerEngine.kBaseTimersCount) 
			{
				TimerEngine.Instance.ActivateView (TimerView.StartView);
			}
			else 
			{
				TimerEngine.Instance.ActivateView (TimerView.MultiTimer);
			}
		};

		btnPlayStop.ButtonPressedEvent += (ControlButton a) => {
			// Playing goes to Stop with the warm palette, and Paused or Reseted goes to Play with
			// the cold one. Done is stopped, reset and re-synced with animated colors. Any other
			// state ignores the press.
			if (timer.state == TimerState.Playing)
			{
				timer.Stop ();
				toWarm (false);
			} else if (timer.state == TimerState.Paused || timer.state == TimerState.Reseted) {
				timer.Play ();
				toCold (false);
			} else if (timer.state == TimerState.Done) 
			{
				timer.Stop ();
				timer.Reset ();
				Activate (false);
			}
		};

		btnReset.ButtonPressedEvent += (ControlButton a) => {
			ResetAction ();
		};

		btnReset1.ButtonPressedEvent += (ControlButton a) => {
			ResetAction ();
		};

		// Each element receives two (ratio, value) pairs for LinearY, at width/height 0.75 (3:4)
		// and 0.5625 (9:16). For example, the object Y is given as 13.3 and 17.2.
		var camHeight = Camera.main.orthographicSize;
		var screenRatio = (float)Screen.width / (float)Screen.height;

		var titleHeight = 18.0f;
		// orthographicSize is half the view height, so the 18-unit title is centered 9 units below
		// camHeight.
		var titleY = camHeight - titleHeight / 2.0f;
		title.position = new Vector3 (0.0f, titleY, -1.0f);

		float newObjY = TimerEngine.LinearY (screenRatio, 0.75f, 13.3f, 0.5625f, 17.2f);
		objectContainer.position = new Vector3 (0.0f, newObjY, 0.0f);

		newObjectScale = TimerEngine.LinearY (screenRatio, 0.75f, 0.9f, 0.5625f, 1.2f);
		objectContainer.localScale = new Vector3 (newObjectScale, newObjectScale, newObjectScale);

		float newDispY = TimerEngine.LinearY (screenRatio, 0.75f, -46.1f, 0.5625f, -60.7f);
		timerDisplay.transform.position = new Vector3 (-8.5f, newDispY, 0.0f);

		// Both pairs give 1.2 for the display scale.
		float newDispScale = TimerEngine.LinearY (screenRatio, 0.75f, 1.2f, 0.5625f, 1.2f);
		timerDisplay.transform.localScale = new Vector3 (newDispScale, newDispScale, newDispScale);

		float newLineY = TimerEngine.LinearY (screenRatio, 0.75f, -55.5f, 0.5625f, -74.9f);
		line.position = new Vector3 (0.0f, newLineY, -1.0f);

		float newResetY = TimerEngine.LinearY (screenRatio, 0.75f, -65.4f, 0.5625f, -88.6f);
		btnReset.transform.position = new Vector3 (0.0f, newResetY, -1.0f);

		// Repeats the OnEnable unfold, because the first OnEnable ran while newObjectScale was
		// still 0.
		if (newObjectScale != 0.0f)
		{
			objectContainer.localScale = new Vector3 (newObjectScale, 0.0f, newObjectScale);
			Go.addTween(new GoTween (objectContainer, 0.75f,  new GoTweenConfig ().scale(newObjectScale)) { autoRemoveOnComplete = true } );
		}

	}

	/// <summary>
	/// Stopped look: the play icon, fully opaque reset buttons and warm colors, set at once or
	/// tweened over 0.5 s.
	/// </summary>
	public void toWarm(bool instant)
	{
		CancelAllTweens ();

		btnPlayStop.buttonDownSprite = "btn_playA";
		btnPlayStop.buttonUpSprite = "btn_play";
		btnPlayStop.buttonPressedSprite = "btn_playA";
		btnPlayStop.UpdateSpriteIds ();

		btnReset.buttonDownSprite = "btn_reset_warmA";
		btnReset.buttonUpSprite = "btn_reset_warm";
		btnReset.buttonPressedSprite = "btn_reset_warmA";
		btnReset.UpdateSpriteIds ();

		btnReset1.buttonDownSprite = "btn_reset_warmA";
		btnReset1.buttonUpSprite = "btn_reset_warm";
		btnReset1.buttonPressedSprite = "btn_reset_warmA";
		btnReset1.UpdateSpriteIds ();

		if (btnReset.sprite != null) 
		{
			btnReset.sprite.color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
		}
		if (btnReset1.sprite != null) 
		{
			btnReset1.sprite.color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
		}

		var col = new Color (1.0f, 250.0f / 255.0f, 214.0f / 255.0f, 1.0f);
		if (instant) 
		{
			imgFill.color = col;
			imgRound1.color = col;
			imgRound2.color = col;
			line.GetComponent<tk2dSprite> ().color = col;
			timerDisplay.ColorDisplay (new Color (1.0f, 250.0f / 255.0f, 226.0f / 255.0f, 1.0f));
		} 
		else 
		{
			tween1 = null;
			tween1 = new GoTween (imgFill, 0.5f, new GoTweenConfig ().colorProp ("color", col)) { autoRemoveOnComplete = true};
			Go.addTween (tween1);

			tween2 = null;
			tween2 = new GoTween (imgRound1, 0.5f, new GoTweenConfig ().colorProp ("color", col)) { autoRemoveOnComplete = true};
			Go.addTween (tween2);

			tween3 = null;
			tween3 = new GoTween (imgRound2, 0.5f, new GoTweenConfig ().colorProp ("color", col)) { autoRemoveOnComplete = true};
			Go.addTween (tween3);

			tweenLine = null;
			tweenLine = new GoTween (line.GetComponent<tk2dSprite> (), 0.5f, new GoTweenConfig ().colorProp ("color", col)) { autoRemoveOnComplete = true};
			Go.addTween (tweenLine);

			timerDisplay.ColorDisplay (new Color (1.0f, 250.0f / 255.0f, 226.0f / 255.0f, 1.0f), 0.5f);
		}
	}

	/// <summary>
	/// Running look: the stop icon, reset buttons at 30 % alpha (ResetAction refuses while playing)
	/// and cold colors.
	/// </summary>
	public void toCold(bool instant)
	{
		CancelAllTweens ();

		btnPlayStop.buttonDownSprite = "btn_stopA";
		btnPlayStop.buttonUpSprite = "btn_stop";
		btnPlayStop.buttonPressedSprite = "btn_stopA";
		btnPlayStop.UpdateSpriteIds ();

		btnReset.buttonDownSprite = "btn_reset_warmA";
		btnReset.buttonUpSprite = "btn_reset_cold";
		btnReset.buttonPressedSprite = "btn_reset_warmA";
		btnReset.UpdateSpriteIds ();

		btnReset1.buttonDownSprite = "btn_reset_warmA";
		btnReset1.buttonUpSprite = "btn_reset_cold";
		btnReset1.buttonPressedSprite = "btn_reset_warmA";
		btnReset1.UpdateSpriteIds ();

		if (btnReset.sprite != null) 
		{
			btnReset.sprite.color = new Color (1.0f, 1.0f, 1.0f, 0.3f);
		}
		if (btnReset1.sprite != null) 
		{
			btnReset1.sprite.color = new Color (1.0f, 1.0f, 1.0f, 0.3f);
		}

		var col = new Color (47.0f / 255.0f, 1.0f, 254.0f / 255.0f, 1.0f);
		if (instant) 
		{
			imgFill.color = col;
			imgRound1.color = col;
			imgRound2.color = col;
			line.GetComponent<tk2dSprite> ().color = col;
			timerDisplay.ColorDisplay (new Color (180.0f / 255.0f, 250.0f / 255.0f, 1.0f, 1.0f));
		} 
		else 
		{
			tween1 = null;
			tween1 = new GoTween (imgFill, 0.5f, new GoTweenConfig ().colorProp ("color", col)) { autoRemoveOnComplete = true};
			Go.addTween (tween1);

			tween2 = null;
			tween2 = new GoTween (imgRound1, 0.5f, new GoTweenConfig ().colorProp ("color", col)) { autoRemoveOnComplete = true};
			Go.addTween (tween2);

			tween3 = null;
			tween3 = new GoTween (imgRound2, 0.5f, new GoTweenConfig ().colorProp ("color", col)) { autoRemoveOnComplete = true};
			Go.addTween (tween3);

			tweenLine = null;
			tweenLine = new GoTween (line.GetComponent<tk2dSprite> (), 0.5f, new GoTweenConfig ().colorProp ("color", col)) { autoRemoveOnComplete = true};
			Go.addTween (tweenLine);

			timerDisplay.ColorDisplay (new Color (180.0f / 255.0f, 250.0f / 255.0f, 1.0f, 1.0f), 0.5f);
		}
	}

	/// <summary>
	/// Only the reset icons, the line and the display turn red; the fill, the rounds and the
	/// play/stop icon keep their colors.
	/// </summary>
	public void toRed(bool instant)
	{
		CancelAllTweens ();

		btnReset.buttonDownSprite = "btn_reset_redA";
		btnReset.buttonUpSprite = "btn_reset_red";
		btnReset.buttonPressedSprite = "btn_reset_redA";
		btnReset.UpdateSpriteIds ();

		btnReset1.buttonDownSprite = "btn_reset_redA";
		btnReset1.buttonUpSprite = "btn_reset_red";
		btnReset1.buttonPressedSprite = "btn_reset_redA";
		btnReset1.UpdateSpriteIds ();

		var col = new Color (1.0f, 163.0f / 255.0f, 227.0f / 255.0f, 1.0f);
		if (instant) 
		{
			line.GetComponent<tk2dSprite> ().color = col;
			timerDisplay.ColorDisplay (col);
		} 
		else 
		{
			tween1 = null;
			tween1 = new GoTween (line.GetComponent<tk2dSprite> (), 0.5f, new GoTweenConfig ().colorProp ("color", col)) { autoRemoveOnComplete = true};
			Go.addTween (tween1);

			timerDisplay.ColorDisplay (col, 0.5f);
		}
	}

	public void Activate(bool instant)
	{
		if (timer.isCountdown) 
		{
			btnType.buttonDownSprite = "btn_countdownA";
			btnType.buttonUpSprite = "btn_countdown";
			btnType.buttonPressedSprite = "btn_countdownA";
		}
		else 
		{
			btnType.buttonDownSprite = "btn_countupA";
			btnType.buttonUpSprite = "btn_countup";
			btnType.buttonPressedSprite = "btn_countupA";
		}
		btnType.UpdateSpriteIds ();

		string displayName = Str.TrimText (timer.timerName, txtTitle, 340.0f, "..");
		txtTitleShadow.text = displayName;
		txtTitle.text = displayName;

		// The timer is updated before the display and mask read its time and completion.
		timer.UpdateTimer (true);
		timerDisplay.UpdateDisplay (timer);
		timerMask.countdown = timer.isCountdown;
		timerMask.UpdateMesh (timer.completion);

		// Done also gets the cold palette; for that case Finish then restores the reset buttons'
		// opacity.
		if (timer.state == TimerState.Playing || timer.state == TimerState.Done)
		{
			toCold (instant);
		} else {
			toWarm (instant);
		}

		// A timer that is already finished skips blinking and goes straight to red, with no
		// animation.
		if (timer.state == TimerState.Done) 
		{
			Finish (instant);
			finished = true;
			timerDisplay.cancelBlinking = true;
			secondsPast = -1;
			blinkingDone = true;
			timerDisplay.ColorDisplay(new Color (1.0f, 188.0f / 255.0f, 188.0f / 255.0f, 1.0f));
			toRed (true);
		} else {
			// Clearing the blink state lets a later Done start blinking from scratch.
			finished = false;
			secondsPast = -1;
			blinkingDone = false;
			timerDisplay.cancelBlinking = false;
		}
	}

	/// <summary>
	/// Undoes the 30 % alpha that toCold gave the reset buttons; in Done, ResetAction takes its
	/// reset branch.
	/// </summary>
	void Finish(bool instant)
	{
		if (btnReset.sprite != null) 
		{
			btnReset.sprite.color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
		}
		if (btnReset1.sprite != null) 
		{
			btnReset1.sprite.color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
		}
	}

	void Update()
	{
		timerDisplay.UpdateDisplay (timer);
		timerMask.UpdateMesh (timer.completion);

		if (timer.state == TimerState.Done && !finished) 
		{
			Finish (false);

			finished = true;
		}

		if (timer.state == TimerState.Done) 
		{
			// Pulses the play/stop button about every 2 s for as long as the timer stays Done.
			if (stopAnimation >= 2.0f) 
			{
				if (tweenFlowStart != null) 
				{
					tweenFlowStart.destroy ();
					tweenFlowStart = null;
				}
				btnPlayStop.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
				tweenFlowStart = new GoTweenFlow (new GoTweenCollectionConfig ())
					.insert (0.0f, new GoTween (btnPlayStop.transform, 0.1f, new GoTweenConfig ().scale (new Vector3 (0.9f, 0.9f, 0.9f))))
					.insert (0.15f, new GoTween (btnPlayStop.transform, 0.3f, new GoTweenConfig ().scale (new Vector3 (1.2f, 1.2f, 1.2f))))
					.insert (0.50f, new GoTween (btnPlayStop.transform, 0.2f, new GoTweenConfig ().scale (new Vector3 (1.0f, 1.0f, 1.0f))))
					;
				tweenFlowStart.autoRemoveOnComplete = true;
				tweenFlowStart.play ();
				stopAnimation = 0.0f;
			} 
			else 
			{
				stopAnimation += Time.deltaTime;
			}

			if (!blinkingDone) 
			{
				var currentSecond = (int)timer.displayPast.TotalSeconds;
				// Once displayPast reaches kTimerBlinkTime whole seconds, blinking ends and the
				// view fades to red.
				if (currentSecond >= TimerEngine.kTimerBlinkTime) 
				{
					blinkingDone = true;
					toRed (false);
				} 
				else 
				{
					// Offset by 2 so the check below starts with secondsPast at -1. Blinks start
					// at 0, 3 and 6 s (shifted 2, 5 and 8), as on the other timer screens; the
					// next would need a shifted value over 10, which the <= 8 bound rejects.
					currentSecond += 2;

					if (currentSecond > (secondsPast + 2) && currentSecond <= 8)
					{
						Color col1 = new Color (180.0f / 255.0f, 1.0f, 254.0f / 255.0f, 1.0f);
						Color col2 = new Color (180.0f / 255.0f, 1.0f, 254.0f / 255.0f, 0.5f);
						// Each blink alternates between opaque and half-transparent versions of
						// one color, with 1.6 passed as the duration.
						timerDisplay.BlinkDisplay (col1, col2, 1.6f);
						secondsPast = currentSecond;
					}
				}
			}
		}
	}
}
