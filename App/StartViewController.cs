/*
 * Drives the home screen. Start wires the navigation buttons to TimerEngine views, fits the panels
 * and clock to the screen's aspect ratio, and builds a looping fade for the notification icon.
 * Update then redraws a live analog and digital clock every frame. It keeps the last hour, minute,
 * second and date in fields and rewrites transforms or text only when a value changes; these start
 * at -1, so the first frame sets everything. OnEnable and OnDisable resume and pause the fade
 * while the view is off.
 */
using UnityEngine;
using System;

public class StartViewController : MonoBehaviour 
{
	public Transform bottomPanel;
	public Transform topPanel;
	public Transform clockPanel;
	public Transform datePanel;
	public tk2dSprite activeNotif;
	public ControlButton btnSettings;
	public ControlButton btnActiveNotif;
	public ControlButton btnMultiTimers;
	public ControlButton btnSandTimer;
	public ControlButton btnKitchenTimer;
	public ControlButton btnCountdown;
	public ControlButton btnStopwatch;
	
	public Transform second_arrow;
	public Transform minute_arrow;
	public Transform hour_arrow;
	
	public Transform minute_fill;
	public Transform hour_fill;
	
	public Transform gear1;
	public Transform gear2;
	public Transform gear3;
	public Transform gear4;
	
	public TimerDisplay timerDisplay;
	public TextMesh txtDayOfWeek;
	
	private int h_prev = -1;
	private int m_prev = -1;
	private int s_prev = -1;
	
	private int month_prev = -1;
	private int day_prev = -1;
	private int dayOfWeek_prev = -1;

	/// <summary>
	/// Holds the last applied fill stacking. It starts true, so on the first frame z values are
	/// written only if the hour fill must go on top.
	/// </summary>
	private bool minuteOnTop_prev = true;
	
	private bool prev_ActiveNotif = false;
	
	/// <summary>
	/// Built in Start, so it is still null during the first OnEnable, which Unity calls before
	/// Start. The null checks cover that call.
	/// </summary>
	private GoTweenChain tweenChainNotif;

	private float newClockPanelScale;
	
	void OnEnable () 
	{
		if (tweenChainNotif != null)
			tweenChainNotif.play ();
	}
	
	void OnDisable () 
	{
		if (tweenChainNotif != null)
			tweenChainNotif.pause ();
	} 
	
	void Start () 
	{
		// currentTimerIndex is -1 for screens not tied to one timer and 0 to 3 for the
		// single-timer views. It is set before ActivateView switches screens.
		btnSettings.ButtonPressedEvent += delegate {
			TimerEngine.Instance.currentTimerIndex = -1;
			TimerEngine.Instance.ActivateView (TimerView.About);
		};

		btnActiveNotif.ButtonPressedEvent += delegate {
			TimerEngine.Instance.ShowActiveNotifications ();
		};
		
		btnMultiTimers.ButtonPressedEvent += delegate {
			TimerEngine.Instance.currentTimerIndex = -1;
			TimerEngine.Instance.ActivateView (TimerView.MultiTimer);
		};
		
		btnSandTimer.ButtonPressedEvent += delegate {
			TimerEngine.Instance.currentTimerIndex = 0;
			TimerEngine.Instance.ActivateView (TimerView.SandTimer);
		};
		
		btnKitchenTimer.ButtonPressedEvent += delegate {
			TimerEngine.Instance.currentTimerIndex = 1;
			TimerEngine.Instance.ActivateView (TimerView.KitchenTimer);
		};
		
		btnCountdown.ButtonPressedEvent += delegate {
			TimerEngine.Instance.currentTimerIndex = 2;
			TimerEngine.Instance.ActivateView (TimerView.Countdown);
		};
		
		btnStopwatch.ButtonPressedEvent += delegate {
			TimerEngine.Instance.currentTimerIndex = 3;
			TimerEngine.Instance.ActivateView (TimerView.Stopwatch);
		};
		
		float orthoSize = Camera.main.orthographicSize;
		
		float vWidth = Screen.width;
		float vHeight = Screen.height;
		float ratio = vWidth / vHeight;
		
		// Bottom panel position
		float bottom4_3 = -64.5f;
		float bottom16_9 = -78.7f;
		float newBottomPanelY = TimerEngine.LinearY (ratio, 0.75f, bottom4_3, 0.5625f, bottom16_9);
		bottomPanel.position = new Vector3 (0, newBottomPanelY, 0);
		
		// orthoSize minus 9 centres the 18-unit top bar half its height below the top of the view;
		// with orthoSize 100 it sits at y 91.
		float h_topPanel = 18;
		
		float newTopPanelY = orthoSize - h_topPanel / 2;
		topPanel.position = new Vector3 (0, newTopPanelY, 0);
		
		// Clock panel position and scale
		float clock4_3 = 23;
		float clock16_9 = 40;
		float newClockPanelY = TimerEngine.LinearY (ratio, 0.75f, clock4_3, 0.5625f, clock16_9);
		clockPanel.position = new Vector3 (0, newClockPanelY, 0);
		
		// The clock scale uses the same two ratio keys: 0.9 for the 3:4 shape and 1 for 9:16. The
		// result is kept in a field, though only Start reads it.
		newClockPanelScale = TimerEngine.LinearY (ratio, 0.75f, 0.9f, 0.5625f, 1f);
		clockPanel.localScale = new Vector3 (newClockPanelScale, newClockPanelScale, newClockPanelScale);
		
		// Date panel scale and positin
		float date4_3 = 0.8f;
		float date16_9 = 1f;
		float newDateScale = TimerEngine.LinearY (ratio, 0.75f, date4_3, 0.5625f, date16_9);
		datePanel.localScale = new Vector3 (newDateScale, newDateScale, newDateScale);
		
		float date4_3_y = -7.4f;
		float date16_9_y = 0f;
		float newDateY = TimerEngine.LinearY (ratio, 0.75f, date4_3_y, 0.5625f, date16_9_y);
		datePanel.position = new Vector3 (0, newDateY, 0);
		
		Color fromColor = new Color (1, 1, 1, 1);
		Color toColor = new Color (1, 1, 1, 0.3f);
		// setIterations(-1, ...) loops the chain without end. Each pass fades alpha to 0.3 over
		// one second, then back to full over 0.3 seconds, and restarts from the first tween.
		tweenChainNotif = new GoTweenChain (new GoTweenCollectionConfig ().setIterations (-1, GoLoopType.RestartFromBeginning));
		tweenChainNotif
			.append (new GoTween (activeNotif, 1f, new GoTweenConfig ().colorProp ("color", toColor)))
			.append (new GoTween (activeNotif, 0.3f, new GoTweenConfig ().colorProp ("color", fromColor)))
			;
		tweenChainNotif.play ();
	}
	
	void Update () 
	{
		// The button shows only while notifications are active and no notifications dialog is
		// open. Comparing with prev_ActiveNotif means the GameObject is toggled only on a change,
		// not every frame, and the button keeps its scene state until the first change.
		if (TimerEngine.Instance.IsThereActiveNotifications () && TimerEngine.Instance.dlgNotifications == null)
		{
			if (!prev_ActiveNotif)
			{
				btnActiveNotif.isDisabled = false;
				btnActiveNotif.gameObject.SetActive (true);
				btnActiveNotif.enabled = true;
				prev_ActiveNotif = true;
			}
		}
		else 
		{	
			if (prev_ActiveNotif)
			{
				btnActiveNotif.isDisabled = true;
				btnActiveNotif.gameObject.SetActive (false);
				btnActiveNotif.enabled = false;
				prev_ActiveNotif = false;
			}
		}
		 
		// Animate gears
		gear1.transform.Rotate (0, 0, -15 * Time.deltaTime);
		gear2.transform.Rotate (0, 0, -7 * Time.deltaTime);
		gear3.transform.Rotate (0, 0, 6 * Time.deltaTime);
		gear4.transform.Rotate (0, 0, -7 * Time.deltaTime);
		
		DateTime now = DateTime.Now;
		
		int h = now.Hour;
		int m = now.Minute;
		int s = now.Second;
		
		int month = now.Month;
		int day = now.Day;
		int dayOfWeek = (int) now.DayOfWeek;
		
		if (month != month_prev || day != day_prev || dayOfWeek != dayOfWeek_prev)
		{
			month_prev = month;
			day_prev = day;
			dayOfWeek_prev = dayOfWeek;
			// The MMM and ddd formats give abbreviated month and weekday names in the current
			// culture, so the text reads as month, day number and weekday. It is rebuilt only when
			// the date changes.
			txtDayOfWeek.text = now.ToString ("MMM") + " " + day + ", " + now.ToString ("ddd");
		}
		
		// The digital display receives the 24-hour value, before h is folded to 0–11 below.
		timerDisplay.SetDisplay (false, 0, h, m, s, 0);
		
		
		if (h >= 12)
			h -= 12;
		
		// These are dial angles in degrees clockwise from twelve: 6 per minute, and 30 per hour
		// plus half a degree per minute. At 3:30 the minute angle is 180 and the hour angle 105.
		// The rotations below negate them because a positive z rotation turns counterclockwise.
		float minute_angle = 6 * m;
		float hour_angle = 30 * h + m / 2.0f;
		
		// Second arrow
		if (s_prev != s)
			second_arrow.localRotation = Quaternion.Euler (new Vector3 (0, 0, -6 * s));
		
		// Minute arrow
		if (m_prev != m)
			minute_arrow.localRotation = Quaternion.Euler (new Vector3 (0, 0, -1 * minute_angle));
		
		// Hour arrow
		if (h_prev != h || m_prev != m)
			hour_arrow.localRotation = Quaternion.Euler (new Vector3 (0, 0, -1 * hour_angle));
		
		// Minute fill
		if (m_prev != m)
			minute_fill.localRotation = Quaternion.Euler (new Vector3 (0, 0, -1 * minute_angle));
		
		// Hour fill
		if (h_prev != h || m_prev != m)
			hour_fill.localRotation = Quaternion.Euler (new Vector3 (0, 0, -1 * hour_angle));
		
		
		// z-index switch for fills
		if (m_prev != m)
		{
			// Stacking is decided only when the minute changes. With an hour angle below 225, the
			// hour fill goes on top when the minute angle is less than 135 degrees ahead of it: at
			// 3:30 (105 and 180), minuteOnTop is false. With larger hour angles, the minute fill
			// goes on top when it lies no more than 225 degrees behind the hour hand.
			bool minuteOnTop;
			if (hour_angle < 225)
			{
				if (minute_angle < hour_angle + 135 && minute_angle > hour_angle)
				{
					minuteOnTop = false;
				} 
				else
				{
					minuteOnTop = true;				
				}
			} 
			else 
			{
				if (minute_angle > hour_angle - 225 && minute_angle <= hour_angle)
				{
					minuteOnTop = true;					
				} 
				else
				{	
					minuteOnTop = false;				
				}
			}
			
			if (minuteOnTop != minuteOnTop_prev)
			{
				// The fill moved to z -0.9 is the one the flag puts on top. Both z values are
				// written together, and only when the stacking flips.
				if (minuteOnTop)
				{
					minute_fill.position = new Vector3 (minute_fill.position.x, minute_fill.position.y, -0.9f);
					hour_fill.position = new Vector3 (hour_fill.position.x, hour_fill.position.y, -0.8f);
				}
				else 
				{
					minute_fill.position = new Vector3 (minute_fill.position.x, minute_fill.position.y, -0.8f);
					hour_fill.position = new Vector3 (hour_fill.position.x, hour_fill.position.y, -0.9f);
				}
				minuteOnTop_prev = minuteOnTop;
			}
		}
		
		// Saved on every frame, so each check above compares against the previous frame. h is
		// already folded, so the hour checks treat 12 and 0 as the same hour.
		h_prev = h;
		m_prev = m;
		s_prev = s;
	}
}
