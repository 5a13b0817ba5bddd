/*
 * A five-choice popup that turns one slot of TimerEngine.Instance.timers into a new timer of the
 * chosen kind, or cancels. NewDialog instantiates the prefab, and Unity runs Awake during
 * Instantiate, which wires the button handlers. Setup then stores the slot index. The handlers
 * only read timerId when a button is pressed, so Awake running before Setup does not matter. A
 * choice closes the dialog, writes the name, type and start value into the slot, and makes it the
 * current timer. It then opens the editor view, or the stopwatch view for the stopwatch.
 */
using UnityEngine;

public class DialogNewTimer : DialogBase {
	public Transform 	content;
	
	public ControlButton buttonHourGlass;
	public ControlButton buttonKitchenTimer;
	public ControlButton buttonCountdown;
	public ControlButton buttonStopwatch;
	public ControlButton buttonCancel;
	
	public TextMesh txtHourgalss;
	public TextMesh txtKitchenTimer;
	public TextMesh txtCountdown;
	public TextMesh txtStopwatch;
	public TextMesh txtCancel;
	
	public tk2dSprite ic_Hourgalss;
	public tk2dSprite ic_KitchenTimer;
	public tk2dSprite ic_Countdown;
	public tk2dSprite ic_Stopwatch;
	public tk2dSprite ic_Cancel;
	
	/// <summary>
	/// Index into TimerEngine.Instance.timers of the slot being configured; set once by Setup and
	/// read by every choice handler.
	/// </summary>
	private int timerId;

	/// <summary>
	/// Loads the "DialogNewTimer" prefab from Resources and returns its component with the slot
	/// index already stored; opening the dialog is left to the caller.
	/// </summary>
	public static DialogNewTimer NewDialog(int aTimerId){
		GameObject goPopup = ((GameObject) Instantiate(Resources.Load("DialogNewTimer",typeof(GameObject)) as GameObject));
		DialogNewTimer diagNewTimer = goPopup.GetComponent<DialogNewTimer>();
		diagNewTimer.Setup(aTimerId);
		
		return diagNewTimer ;
	}

	void Awake(){
		// Each button gets three handlers: pressed does the work, down shows the highlighted
		// sprite (name plus "A") in white, and up restores the normal sprite and its cyan tint.
		buttonHourGlass.ButtonPressedEvent += delegate(ControlButton source) {
			// The dialog is closed before the engine switches views, so the new view is not opened
			// underneath a dialog that is still showing.
			CloseDialog();
			
			TimerEngine timerEngine = TimerEngine.Instance;
			BaseTimer timer = timerEngine.timers[timerId];
			timer.timerName = "Hourglass";
			timer.timerType = TimerType.SandTimer;
			timer.isCountdown = true;
			// The slot is reset with 30 as its start value; the time editor view opened below is
			// where the user changes it.
			timer.Reset(30);
			
			// currentTimerIndex must be set before ActivateView so that the view that opens works
			// on this slot.
			timerEngine.currentTimerIndex = timerId;
			timerEngine.ActivateView(TimerView.TimeEditor);
		};
		buttonHourGlass.ButtonDownEvent += delegate(ControlButton source) {
			ic_Hourgalss.SetSprite("btn_sandtimerA");
			ic_Hourgalss.color = Color.white;
			txtHourgalss.color = Color.white;
		};
		buttonHourGlass.ButtonUpEvent += delegate(ControlButton source) {
			ic_Hourgalss.SetSprite("btn_sandtimer");
			ic_Hourgalss.color = new Color32(183,255,255,255);
			txtHourgalss.color = new Color32(164,254,255,255);
		};
		
		buttonKitchenTimer.ButtonPressedEvent += delegate(ControlButton source) {
			CloseDialog();
			
			TimerEngine timerEngine = TimerEngine.Instance;
			BaseTimer timer = timerEngine.timers[timerId];
			timer.timerName = "Kitchen Timer";
			timer.timerType = TimerType.KitchenTimer;
			// Unlike the hourglass and countdown branches, isCountdown is not assigned here, so
			// the slot keeps whatever value it already had.
			timer.Reset(30);
			
			timerEngine.currentTimerIndex = timerId;
			timerEngine.ActivateView(TimerView.TimeEditor);
		};
		buttonKitchenTimer.ButtonDownEvent += delegate(ControlButton source) {
			ic_KitchenTimer.SetSprite("btn_kitchentimerA");
			ic_KitchenTimer.color = Color.white;
			txtKitchenTimer.color = Color.white;
		};
		buttonKitchenTimer.ButtonUpEvent += delegate(ControlButton source) {
			ic_KitchenTimer.SetSprite("btn_kitchentimer");
			ic_KitchenTimer.color = new Color32(183,255,255,255);
			txtKitchenTimer.color = new Color32(164,254,255,255);
		};
		
		buttonCountdown.ButtonPressedEvent += delegate(ControlButton source) {
			CloseDialog();
			
			TimerEngine timerEngine = TimerEngine.Instance;
			BaseTimer timer = timerEngine.timers[timerId];
			timer.timerName = "Countdown";
			timer.timerType = TimerType.Countdown;
			timer.isCountdown = true;
			timer.Reset(30);
			
			timerEngine.currentTimerIndex = timerId;
			timerEngine.ActivateView(TimerView.TimeEditor);
		};
		buttonCountdown.ButtonDownEvent += delegate(ControlButton source) {
			ic_Countdown.SetSprite("btn_countdownA");
			ic_Countdown.color = Color.white;
			txtCountdown.color = Color.white;
		};
		buttonCountdown.ButtonUpEvent += delegate(ControlButton source) {
			ic_Countdown.SetSprite("btn_countdown");
			ic_Countdown.color = new Color32(183,255,255,255);
			txtCountdown.color = new Color32(164,254,255,255);
		};
		
		buttonStopwatch.ButtonPressedEvent += delegate(ControlButton source) {
			CloseDialog();
			
			TimerEngine timerEngine = TimerEngine.Instance;
			BaseTimer timer = timerEngine.timers[timerId];
			timer.timerName = "Stopwatch";
			timer.timerType = TimerType.Stopwatch;
			// Only the stopwatch sets a subtype, and it starts from 0 instead of 30. It goes
			// straight to its own view and skips the time editor.
			timer.timerSubType = TimerSubType.SimpleStopwatch;
			timer.Reset(0);
			
			timerEngine.currentTimerIndex = timerId;
			timerEngine.ActivateView(TimerView.Stopwatch);
		};
		buttonStopwatch.ButtonDownEvent+= delegate(ControlButton source) {
			ic_Stopwatch.SetSprite("btn_stopwatchA");
			ic_Stopwatch.color = Color.white;
			txtStopwatch.color = Color.white;
		};
		buttonStopwatch.ButtonUpEvent+= delegate(ControlButton source) {
			ic_Stopwatch.SetSprite("btn_stopwatch");
			ic_Stopwatch.color = new Color32(183,255,255,255);
			txtStopwatch.color = new Color32(164,254,255,255);
		};
		
		// Cancel only closes the dialog, and the slot at timerId is left untouched.
		buttonCancel.ButtonPressedEvent += delegate(ControlButton source) {
			CloseDialog();
		};
		buttonCancel.ButtonDownEvent += delegate(ControlButton source) {
			ic_Cancel.SetSprite("btn_cancelA");
			ic_Cancel.color = Color.white;
			txtCancel.color = Color.white;
		};
		buttonCancel.ButtonUpEvent += delegate(ControlButton source) {
			ic_Cancel.SetSprite("btn_cancel");
			ic_Cancel.color = new Color32(183,255,255,255);
			txtCancel.color = new Color32(164,254,255,255);
		};
	}

	private void Setup(int aTimerId){
		timerId = aTimerId;
	}
}
