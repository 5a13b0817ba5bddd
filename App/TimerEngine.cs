/*
 * Central singleton that owns every timer, switches screens, plays alarms and passes running
 * timers to OS notifications. Start builds 25 timer slots, loads saved state, rebuilds the fixed
 * timers in slots 0-3, scales the cameras, cancels pending notifications, loads a banner ad and
 * opens the multi-timer view. Each frame Update refreshes currentTimeMark, ticks every timer,
 * queues completed timers in a notification dialog, starts their alarm and maps Escape to a back
 * action for each view. When the app pauses, running timers are scheduled as local notifications,
 * and they are cancelled when it resumes.
 */
using UnityEngine;
using System;

public enum TimerView { NotDefined = -1, StartView, MultiTimer, SandTimer, KitchenTimer, Countdown, Stopwatch, TimeEditor, AlarmEditor, About };

public class TimerEngine : MonoBehaviour
{
		public const int kTimerBlinkTime = 10;
		/// <summary>
		/// The 25 slots are the 10 base slots followed by the 15 multi-timer slots.
		/// </summary>
		public const int kTimersCount = 25;

		/// <summary>
		/// On a timer screen, Escape asks to exit when the slot index is below this value and
		/// returns to the multi-timer view when it is at or above it.
		/// </summary>
		public const int kBaseTimersCount = 10;
		public const int kMultiTimersCount = 15;

		private const int kPlayerVersion = 1;
		
		private int screenshotN = 0;
		
		public int timeEditMode = TimeEditMode.Keypad;
		
		[HideInInspector] public TimerView currentView = TimerView.NotDefined;
		[HideInInspector] public int currentTimerIndex = -1;
		/// <summary>
		/// Milliseconds since the Unix epoch in UTC. It is refreshed in Start and on every frame.
		/// </summary>
		[HideInInspector] public double currentTimeMark = 0;

		public Camera cameraMain = null;
		public Camera cameraMasked01 = null;
		public Camera cameraMasked02 = null;
		public Camera cameraMasked03 = null;
		public Camera cameraDialogs = null;

		public GameObject startView = null;
		public GameObject multiTimerView = null;
		public GameObject sandTimerView = null;
		public GameObject kitchenTimerView = null;
		public GameObject countdownView = null;
		public GameObject stopwatchView = null;
		public GameObject timeEditorView = null;
		public GameObject alarmEditorView = null;
		public GameObject aboutView = null;
		
		
		
		[HideInInspector]
		public DialogNotifications dlgNotifications = null;
		
		[HideInInspector]
		public BaseTimer[] timers = null;
		
		public static TimerEngine Instance { get; private set; }

		private GoogleMobileAds.Api.BannerView bannerView;
		
		private void OnEnable()
		{
				// Set in OnEnable, not in Start, so other components can reach the engine before
				// it starts. The instance enabled last takes over.
				Instance = this;
		}
		
		private void Start()
		{
				// Done first so currentTimeMark is not left at 0 while timers are built and
				// loaded.
				UpdateTimeMark();
				
				currentView = TimerView.NotDefined;
				currentTimerIndex = -1;
				
				ServicesManager.Instance.MakeSureManagerExist();
				
				FX.Music.SetEnabled(true);
				FX.Music.SetVolume(0.8f);
				FX.Sound.SetEnabled(true);
				FX.Sound.MakeSureCategoriesAreUp(new SFXCategory[1]);
				FX.Sound.SetCategoryVolume(SFXCategory.UI, 1.0f);

				timers = new BaseTimer[kTimersCount];
				// Every slot starts empty as TimerType.None; LoadData then overwrites slots from
				// saved preferences.
				for(int i=0;i<kTimersCount;i++)
				{
						timers[i] = new BaseTimer();
						timers[i].timerId = i;
						timers[i].timerType = TimerType.None;
				}
				
				currentTimerIndex = -1;
				
				LoadData();
			
				bool bResetTimers = false;
			
				BaseTimer bt = null;

				bt = timers[0];
				if(bt.timerType != TimerType.SandTimer)
				{
						bt.timerName = "Hourglass";
						bt.timerType = TimerType.SandTimer;
						bt.isCountdown = true;
						bt.Reset(30.0f);
						
						// Only the rebuild of slot 0 sets this flag. Slots 10-13 are seeded only
						// when the hourglass slot had to be rebuilt; a rebuild of slots 1-3 alone
						// leaves them as loaded.
						bResetTimers = true;
				}
				
				bt = timers[1];
				if(bt.timerType != TimerType.KitchenTimer)
				{
						bt.timerName = "Kitchen Timer";
						bt.timerType = TimerType.KitchenTimer;
						bt.Reset(30.0f);
				}
				
				bt = timers[2];
				if(bt.timerType != TimerType.Countdown)
				{
						bt.timerName = "Countdown";
						bt.timerType = TimerType.Countdown;
						bt.isCountdown = true;
						bt.Reset(30.0f);
				}
				
				bt = timers[3];
				if(bt.timerType != TimerType.Stopwatch)
				{
						bt.timerName = "Stopwatch";
						bt.timerType = TimerType.Stopwatch;
						bt.timerSubType = TimerSubType.SimpleStopwatch;
						bt.Reset(0.0f);
				}
			
				if(bResetTimers)
				{
						bt = timers[10];
						bt.timerName = "Hourglass";
						bt.timerType = TimerType.SandTimer;
						bt.isCountdown = true;
						bt.Reset(60.0f);
						
						bt = timers[11];
						bt.timerName = "Kitchen Timer";
						bt.timerType = TimerType.KitchenTimer;
						bt.Reset(2700.0f);
						
						bt = timers[12];
						bt.timerName = "Countdown";
						bt.timerType = TimerType.Countdown;
						bt.isCountdown = true;
						bt.Reset(180.0f);
						
						bt = timers[13];
						bt.timerName = "Stopwatch";
						bt.timerType = TimerType.Stopwatch;
						bt.timerSubType = TimerSubType.SimpleStopwatch;
						bt.Reset(0.0f);
				}
			
				float referenceHeight = 1366.0f;
				// Keeps content width fixed against a reference width of 768, so taller screens
				// get a larger orthographic size. At 1080x1920, widthScale is about 0.711,
				// finalAspect is about 0.9995 and the size is about 99.95. At 1080x2400 the size
				// is about 124.9.
				float widthScale = (768f / Screen.width);
				
				float finalAspect = (Screen.height * widthScale) / referenceHeight; 
				float cameraSize = 100.0f * finalAspect; 
				
				cameraMain.orthographicSize = cameraSize;
				cameraMasked01.orthographicSize = cameraSize;
				cameraMasked02.orthographicSize = cameraSize;
				cameraMasked03.orthographicSize = cameraSize;
				
				cameraDialogs.orthographicSize = cameraSize;
				
				// Running timers are tracked in the app again, so notifications scheduled at the
				// last pause or exit are dropped.
				CancelNotifications();
				
				bannerView = new GoogleMobileAds.Api.BannerView("YOUR_ADMOB_BANNER_UNIT_ID", 
				                                                GoogleMobileAds.Api.AdSize.SmartBanner, 
				                                                GoogleMobileAds.Api.AdPosition.Bottom);
			
				// Create an empty ad request.
				GoogleMobileAds.Api.AdRequest request = new GoogleMobileAds.Api.AdRequest.Builder().Build();
				
				// Load the banner with the request.
				bannerView.LoadAd(request);
		
				ActivateFirstView();
		}
		
		public void ActivateFirstView()
		{
				currentTimerIndex = -1;
				ActivateView(TimerView.MultiTimer);
		}
		
		private void ShowBanner(bool show)
		{
				if(bannerView != null)
				{
						if(show == true) bannerView.Show();
						else bannerView.Hide();
				}
		}
			
		/// <summary>
		/// Given to PlayOnceWithCallback so that music from a non-repeating alarm is stopped and
		/// unloaded when it ends.
		/// </summary>
		void callbackStop()
		{
				FX.Music.Stop();
				FX.Music.Unload();
		}
		private void Update()
		{
				// -1 is SleepTimeout.NeverSleep; it keeps the screen awake while the app runs.
				Screen.sleepTimeout = -1;
				
				UpdateTimeMark();
				
				for(int i=0;i<kTimersCount;i++)
				{
						bool bCompleted = timers[i].UpdateTimer(false);
						// A completed timer whose own screen is open is not queued in the dialog,
						// but its alarm below still plays.
						if(bCompleted && currentTimerIndex != i)
						{
								// The dialog is created on the first completion and reused while
								// dlgNotifications is set.
								if(dlgNotifications == null)
								{
										dlgNotifications = DialogNotifications.NewDialog();
										dlgNotifications.animations = DialogBase.AnimationFlags.All;
										dlgNotifications.OpenDialog();
								}
								
								dlgNotifications.PushTimer(i);
						}
				
						// Play Alarm
						if(bCompleted && timers[i].completedBefore <= 0.75f)
						{
								// Any music already playing is stopped first, so a new completion
								// replaces the alarm that was sounding.
								FX.Music.Stop();
								FX.Music.Unload();
								
								// An alarmId of 0 or less leaves the timer silent after the music
								// stops. A repeating alarm loops until the music is stopped, for
								// example by ActivateView or a pause.
								if(timers[i].alarmId > 0)
								{
										FX.Music.MakeSureSingleIsUp(SFXData.AlarmNameById(timers[i].alarmId));
										if(timers[i].repeatingAlarm == 1) FX.Music.PlayLooped();
										else FX.Music.PlayOnceWithCallback(callbackStop);
								}
						}
				}
		
				if(Input.GetKeyDown(KeyCode.S))
				{
						// The counter starts at 0 on every launch, so screenshots from an earlier
						// run are overwritten.
						Application.CaptureScreenshot("Screenshot" + screenshotN + ".png");
						screenshotN++;
				}
		
				// Escape is ignored while UIManager reports an open UI layer.
				if(Input.GetKeyDown(KeyCode.Escape) && UIManager.IsLayerExists() == false)
				{
						if(currentView == TimerView.SandTimer || currentView == TimerView.KitchenTimer || currentView == TimerView.Countdown || currentView == TimerView.Stopwatch)
						{
								if(currentTimerIndex < kBaseTimersCount)
								{
										Instance.ExitActionInvoke();
								}
								else
								{
										ActivateView(TimerView.MultiTimer);
								}
						}
						else if(currentView == TimerView.StartView)
						{
								ExitActionInvoke();
						}
						else if(currentView == TimerView.MultiTimer)
						{
								PageScroller.Instance.BackAction();
						}
						else if(currentView == TimerView.TimeEditor)
						{
								TimeEditorController.Instance.DoneAction();
						}
						else if(currentView == TimerView.AlarmEditor)
						{
								AlarmEditorController.Instance.DoneAction();
						}
						else if(currentView == TimerView.About)
						{
								Instance.ActivateFirstView();
						}
				}
		}

		public void ExitActionInvoke()
		{
				// ExitAction is called by name after 0.1 seconds, so a rename of that method
				// quietly breaks the exit.
				Invoke("ExitAction", 0.1f);
		}

		private void ExitAction()	{
				DialogExit dlgExit = DialogExit.NewDialog();
				dlgExit.OpenDialog();
				dlgExit.DialogDidCloseEvent += delegate(DialogBase aDlg) {
						if(dlgExit.YesPressed) {
								// Running timers are handed to notifications before quitting so
								// they still alert after the app closes.
								Instance.ScheduleNotifications();
								Application.Quit();
						}
				};
		}
		
		public bool IsThereActiveNotifications()
		{
				for(int i=0;i<kTimersCount;i++)
				{
						if(timers[i].state == TimerState.Done) return true;
				}
				
				return false;
		}
		
		/// <summary>
		/// Pushes every timer in the Done state into the notification dialog, which is opened
		/// lazily as in Update.
		/// </summary>
		public void ShowActiveNotifications()
		{
				for(int i=0;i<kTimersCount;i++)
				{
						if(timers[i].state == TimerState.Done)
						{
								if(dlgNotifications == null)
								{
										dlgNotifications = DialogNotifications.NewDialog();
										dlgNotifications.animations = DialogBase.AnimationFlags.All;
										dlgNotifications.OpenDialog();
								}
								
								dlgNotifications.PushTimer(i);
						}
				}
		}
		
		/// <summary>
		/// NotDefined and any unlisted value give null.
		/// </summary>
		GameObject GetView(TimerView type)
		{
				switch(type)
				{
				case TimerView.TimeEditor:
						return timeEditorView;
				case TimerView.AlarmEditor:
						return alarmEditorView;
				case TimerView.StartView:
						return startView;
				case TimerView.MultiTimer:
						return multiTimerView;
				case TimerView.SandTimer:
						return sandTimerView;
				case TimerView.KitchenTimer:
						return kitchenTimerView;
				case TimerView.Countdown:
						return countdownView;
				case TimerView.Stopwatch:
						return stopwatchView;
				case TimerView.About:
						return aboutView;
				}
				
				return null;
		}
		public void ActivateView(TimerView type)
		{
				// Any alarm that is sounding stops when the view changes.
				FX.Music.Stop();
				FX.Music.Unload();
				
				if(type == TimerView.StartView || type == TimerView.MultiTimer || type == TimerView.NotDefined)
				{
						Instance.currentTimerIndex = -1;
				}
				
				GraphicsEngine.Instance.ViewTransitionTo(type);
			
				// currentView still holds the previous view here, so its object can be hidden. On
				// the first call it is NotDefined and curGo is null.
				GameObject curGo = GetView(currentView);
				GameObject newGo = GetView(type);
				
				if(curGo != null)
						curGo.SetActive(false);
			
				// type must map to a view object; NotDefined gives null here.
				newGo.SetActive(true);
	
				currentView = type;
			
				// The banner is shown only on the four single-timer screens and hidden everywhere
				// else.
				if(type == TimerView.Countdown ||
				   type == TimerView.KitchenTimer ||
				   type == TimerView.SandTimer ||
				   type == TimerView.Stopwatch)
				{
						ShowBanner(true);
				}
				else
				{
						ShowBanner(false);
				}
		}
		
		/// <summary>
		/// Evaluates the line through (x1,y1) and (x2,y2) at x, also outside that range. For (0,10)
		/// and (10,20), x=5 gives 15. When x1 equals x2 the float division gives infinity or NaN.
		/// </summary>
		public static float LinearY(float x, float x1, float y1, float x2, float y2)
		{
				return ((y2 - y1)/(x2 - x1)) * (x - x1) + y1;
		}
		
		public void SaveData()
		{
				PlayerPrefs.SetInt("playerVersion", kPlayerVersion);
				PlayerPrefs.SetInt("timeEditMode", timeEditMode);
		
				for(int i=0;i<kTimersCount;i++)
				{
						timers[i].SaveData(true);
				}
		
				// Writes the preferences to disk, so they survive an abrupt stop.
				PlayerPrefs.Save();
		}
		
		public void LoadData()
		{
				// Keypad is used when no mode has been saved.
				timeEditMode = PlayerPrefs.GetInt("timeEditMode", TimeEditMode.Keypad);
				
				for(int i=0;i<kTimersCount;i++)
				{
						timers[i].LoadData();
				}
		}
	
		private static DateTime epoch = new DateTime(1970, 1, 1, 0, 0 , 0, DateTimeKind.Utc);

		public void UpdateTimeMark()
		{
				currentTimeMark = DateTime.UtcNow.Subtract(epoch).TotalMilliseconds;
		}
		
		public string AppName()
		{
				return "Cool Multi Timer";
		}
		
		public string BundleName()
		{
				return "com.midaria.coolmultitimer";
		}
		
		public void ScheduleNotifications()
		{
				TimerEngine TE = TimerEngine.Instance;
				for(int i=0;i<TimerEngine.kTimersCount;i++)
				{
						BaseTimer bt = TE.timers[i];
						// Only running timers get a notification, and stopwatches never do. The
						// type code is 1 for sand, 2 for kitchen, 3 for countdown and 0 otherwise,
						// and the slot index goes with it.
						if(bt.state == TimerState.Playing && bt.timerType != TimerType.Stopwatch)
						{
								int ttype = 0;
								if(bt.timerType == TimerType.SandTimer)
										ttype = 1;
								else if(bt.timerType == TimerType.KitchenTimer)
										ttype = 2;
								else if(bt.timerType == TimerType.Countdown)
										ttype = 3;
								
								string soundGroupName = string.Empty;
								// An nsoundId of 0 sends an empty sound name.
								if(bt.nsoundId != 0)
										soundGroupName = SFXData.NSoundNameById_nospace(bt.nsoundId);

								AndroidLocalNotificationBridge.ScheduleNotification(bt.SecondsFromNow(), 
								                                                    bt.timerName, 
								                                                    i, 
								                                                    ttype, 
								                                                    soundGroupName,
								                                                    BundleName());
						}
				}
		}
		
		public void CancelNotifications()
		{
				AndroidLocalNotificationBridge.CancelAllNotifications(TimerEngine.kTimersCount);
		}
		
		public void OnApplicationPause(bool pause)
		{
				// Workaround for a Unity issue:
				UnityEngine.Object[] skinnedMeshRenderer = FindObjectsOfType(typeof(SkinnedMeshRenderer));
				foreach (SkinnedMeshRenderer r in skinnedMeshRenderer) {
						// Each assignment writes the mesh's own data back, which makes Unity
						// upload it again.
						r.sharedMesh.vertices = r.sharedMesh.vertices;
						r.sharedMesh.colors = r.sharedMesh.colors;
						r.sharedMesh.colors32 = r.sharedMesh.colors32;
						r.sharedMesh.uv = r.sharedMesh.uv;
				}
				
				// While paused the app stops its own alarm and leaves alerts to OS notifications;
				// on resume it cancels them because Update takes over again.
				if(pause)
				{
						FX.Music.Stop();
						FX.Music.Unload();
						
						ScheduleNotifications();
				}
				else
				{
						CancelNotifications();
				}
		}
}
