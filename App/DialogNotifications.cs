/*
 * Lists timers that need attention in up to four rows, and sizes the dialog to fit them. Setup
 * hides every row and clears the slot indices. Each PushTimer call fills the next row and resizes
 * the background. From the fifth push on, the rows scroll so the newest four stay visible. Every
 * frame, Update refreshes the time text of each filled row from its timer. Pressing a row closes
 * the dialog and opens that timer's view. The dismiss and cancel buttons stop and unload FX.Music,
 * and dismiss also resets finished timers.
 */
using UnityEngine;

public class DialogNotifications : DialogBase {
	public Transform 	content;
	
	public ControlButton buttonCell0Cancel;
	public ControlButton buttonCell0;
	public ControlButton buttonCell1;
	public ControlButton buttonCell2;
	public ControlButton buttonCell3;
	public ControlButton buttonCell4;

	public tk2dSprite icon1;
	public TextMesh name1;
	public TextMesh msg1;
	public TextMesh countdown1;
	public tk2dSprite img_go1;
	
	public tk2dSprite icon2;
	public TextMesh name2;
	public TextMesh msg2;
	public TextMesh countdown2;
	public tk2dSprite img_go2;

	public tk2dSprite icon3;
	public TextMesh name3;
	public TextMesh msg3;
	public TextMesh countdown3;
	public tk2dSprite img_go3;

	public tk2dSprite icon4;
	public TextMesh name4;
	public TextMesh msg4;
	public TextMesh countdown4;
	public tk2dSprite img_go4;
	
	public tk2dSprite img_dismiss;
	public TextMesh txt_dismiss;
	
	public tk2dSlicedSprite dialogBack;
	
	/// <summary>
	/// Number of PushTimer calls since Setup. It keeps counting past 4 and chooses which row and
	/// layout the next push uses.
	/// </summary>
	private int currentNotificationsCount;
	/// <summary>
	/// Each cellNTimer holds the index into TimerEngine.Instance.timers shown in row N, or -1 while
	/// the row is empty.
	/// </summary>
	private int cell1Timer = -1;
	private int cell2Timer = -1;
	private int cell3Timer = -1;
	private int cell4Timer = -1;

	/// <summary>
	/// Loads the prefab from Resources and calls Setup, so the returned dialog starts with no rows
	/// and the smallest layout.
	/// </summary>
	public static DialogNotifications NewDialog(){
		GameObject goPopup = ((GameObject) Instantiate(Resources.Load("DialogNotifications",typeof(GameObject)) as GameObject));
		DialogNotifications diagNotification = goPopup.GetComponent<DialogNotifications>();
		diagNotification.Setup();
		
		return diagNotification;
	}

	/// <summary>
	/// Picks the icon for a timer's type and appends "A" for the pressed state, e.g. a KitchenTimer
	/// with active true gives "btn_kitchentimerA". Types other than the three named ones fall back
	/// to "btn_multi".
	/// </summary>
	private string ButtonImgNameByTimerId(int id, bool active)
	{
		string spriteName = string.Empty;
		BaseTimer timer = TimerEngine.Instance.timers[id];
		if (timer.timerType == TimerType.SandTimer) {
			spriteName = "btn_sandtimer";
		} else if (timer.timerType == TimerType.Countdown) {
			spriteName = "btn_countdown";
		} else if (timer.timerType == TimerType.KitchenTimer) {
			spriteName = "btn_kitchentimer";
		} else {
			spriteName = "btn_multi";
		}
		
		if(active) spriteName = spriteName + "A";
		return spriteName;
	}
	
	/// <summary>
	/// The countdown text is not copied when PushTimer scrolls rows. Instead it is rewritten here
	/// every frame from the row's timer, so it follows the shifted indices. A row whose timer has
	/// reverted to TimerType.None keeps its last text.
	/// </summary>
	void Update()
	{
		if (cell1Timer != -1) {
			BaseTimer timer = TimerEngine.Instance.timers[cell1Timer];
			if (timer.timerType != TimerType.None) countdown1.text = timer.GetPastTime();
		}
		if (cell2Timer != -1) {
			BaseTimer timer = TimerEngine.Instance.timers[cell2Timer];
			if (timer.timerType != TimerType.None) countdown2.text = timer.GetPastTime();
		}
		if (cell3Timer != -1) {
			BaseTimer timer = TimerEngine.Instance.timers[cell3Timer];
			if (timer.timerType != TimerType.None) countdown3.text = timer.GetPastTime();
		}
		if (cell4Timer != -1) {
			BaseTimer timer = TimerEngine.Instance.timers[cell4Timer];
			if (timer.timerType != TimerType.None) countdown4.text = timer.GetPastTime();
		}
	}
	void Awake(){
		// Cancel silences the playing music but leaves every timer's state unchanged.
		buttonCell0Cancel.ButtonPressedEvent += delegate(ControlButton source) {
			CloseDialog();
			FX.Music.Stop();
			FX.Music.Unload();
		};
		
		// Dismiss stops the music and resets every timer in the Done state except the current one,
		// which is left as it is.
		buttonCell0.ButtonPressedEvent += delegate(ControlButton source) {
			CloseDialog();
			FX.Music.Stop();
			FX.Music.Unload();
			for(int i = 0; i < TimerEngine.kTimersCount; i++)
				if(i != TimerEngine.Instance.currentTimerIndex && TimerEngine.Instance.timers[i].state == TimerState.Done) {
					TimerEngine.Instance.timers[i].Reset();
				}
		};

		buttonCell0.ButtonDownEvent+= delegate(ControlButton source) {
			img_dismiss.SetSprite("btn_dismissA");
			txt_dismiss.color = Color.white;
		};
		buttonCell0.ButtonUpEvent+= delegate(ControlButton source) {
			img_dismiss.SetSprite("btn_dismiss");
			txt_dismiss.color = new Color32(225,249,255,255);
		};
		

		// A row press makes its timer current only if the timer still has a type. A view is then
		// opened only for sand, countdown and kitchen timers, so other types close the dialog
		// without changing the view.
		buttonCell1.ButtonPressedEvent += delegate(ControlButton source) {
			CloseDialog();
			if (cell1Timer != -1) {
				BaseTimer timer = TimerEngine.Instance.timers[cell1Timer];
				if (timer.timerType != TimerType.None) TimerEngine.Instance.currentTimerIndex = cell1Timer;
				if (timer.timerType == TimerType.SandTimer) {
					TimerEngine.Instance.ActivateView(TimerView.SandTimer);
				} else if (timer.timerType == TimerType.Countdown) {
					TimerEngine.Instance.ActivateView(TimerView.Countdown);
				} else if (timer.timerType == TimerType.KitchenTimer) {
					TimerEngine.Instance.ActivateView(TimerView.KitchenTimer);
				}
			}
		};
		buttonCell1.ButtonDownEvent+= delegate(ControlButton source) {
			icon1.SetSprite(ButtonImgNameByTimerId(cell1Timer,true));
			img_go1.SetSprite("btn_goA");
			name1.color = Color.white;
			countdown1.color= Color.white;
		};
		buttonCell1.ButtonUpEvent+= delegate(ControlButton source) {
			icon1.SetSprite(ButtonImgNameByTimerId(cell1Timer,false));
			img_go1.SetSprite("btn_go");
			name1.color = new Color32(225,249,255,255);
			countdown1.color= new Color32(225,249,255,255);
		};

		
		buttonCell2.ButtonPressedEvent += delegate(ControlButton source) {
			CloseDialog();
			if (cell2Timer != -1) {
				BaseTimer timer = TimerEngine.Instance.timers[cell2Timer];
				if (timer.timerType != TimerType.None) TimerEngine.Instance.currentTimerIndex = cell2Timer;
				if (timer.timerType == TimerType.SandTimer) {
					TimerEngine.Instance.ActivateView(TimerView.SandTimer);
				} else if (timer.timerType == TimerType.Countdown) {
					TimerEngine.Instance.ActivateView(TimerView.Countdown);
				} else if (timer.timerType == TimerType.KitchenTimer) {
					TimerEngine.Instance.ActivateView(TimerView.KitchenTimer);
				}
			}
		};
		buttonCell2.ButtonDownEvent+= delegate(ControlButton source) {
			icon2.SetSprite(ButtonImgNameByTimerId(cell2Timer,true));
			img_go2.SetSprite("btn_goA");
			name2.color = Color.white;
			countdown2.color= Color.white;
		};
		buttonCell2.ButtonUpEvent+= delegate(ControlButton source) {
			icon2.SetSprite(ButtonImgNameByTimerId(cell2Timer,false));
			img_go2.SetSprite("btn_go");
			name2.color = new Color32(225,249,255,255);
			countdown2.color= new Color32(225,249,255,255);
		};

		
		buttonCell3.ButtonPressedEvent += delegate(ControlButton source) {
			CloseDialog();
			if (cell3Timer != -1) {
				BaseTimer timer = TimerEngine.Instance.timers[cell3Timer];
				if (timer.timerType != TimerType.None) TimerEngine.Instance.currentTimerIndex = cell3Timer;
				if (timer.timerType == TimerType.SandTimer) {
					TimerEngine.Instance.ActivateView(TimerView.SandTimer);
				} else if (timer.timerType == TimerType.Countdown) {
					TimerEngine.Instance.ActivateView(TimerView.Countdown);
				} else if (timer.timerType == TimerType.KitchenTimer) {
					TimerEngine.Instance.ActivateView(TimerView.KitchenTimer);
				}
			}
		};
		buttonCell3.ButtonDownEvent+= delegate(ControlButton source) {
			icon3.SetSprite(ButtonImgNameByTimerId(cell3Timer,true));
			img_go3.SetSprite("btn_goA");
			name3.color = Color.white;
			countdown3.color= Color.white;
		};
		buttonCell3.ButtonUpEvent+= delegate(ControlButton source) {
			icon3.SetSprite(ButtonImgNameByTimerId(cell3Timer,false));
			img_go3.SetSprite("btn_go");
			name3.color = new Color32(225,249,255,255);
			countdown3.color= new Color32(225,249,255,255);
		};
		
		buttonCell4.ButtonPressedEvent += delegate(ControlButton source) {
			CloseDialog();
			if (cell4Timer != -1) {
				BaseTimer timer = TimerEngine.Instance.timers[cell4Timer];
				if (timer.timerType != TimerType.None) TimerEngine.Instance.currentTimerIndex = cell4Timer;
				if (timer.timerType == TimerType.SandTimer) {
					TimerEngine.Instance.ActivateView(TimerView.SandTimer);
				} else if (timer.timerType == TimerType.Countdown) {
					TimerEngine.Instance.ActivateView(TimerView.Countdown);
				} else if (timer.timerType == TimerType.KitchenTimer) {
					TimerEngine.Instance.ActivateView(TimerView.KitchenTimer);
				}
			}
		};
		buttonCell4.ButtonDownEvent+= delegate(ControlButton source) {
			icon4.SetSprite(ButtonImgNameByTimerId(cell4Timer,true));
			img_go4.SetSprite("btn_goA");
			name4.color = Color.white;
			countdown4.color= Color.white;
		};
		
		buttonCell4.ButtonUpEvent+= delegate(ControlButton source) {
			icon4.SetSprite(ButtonImgNameByTimerId(cell4Timer,false));
			img_go4.SetSprite("btn_go");
			name4.color = new Color32(225,249,255,255);
			countdown4.color= new Color32(225,249,255,255);
		};
	}
	
	/// <summary>
	/// Returns the dialog to its empty state. The row buttons are hidden and content is placed at y
	/// 30, the start of the 30, 22.5, 15, 7.5, 0 sequence that PushTimer steps through.
	/// </summary>
	private void Setup(){
		currentNotificationsCount = 0;
		cell1Timer = -1;
		cell2Timer = -1;
		cell3Timer = -1;
		cell4Timer = -1;
		
		buttonCell1.gameObject.SetActive(false);
		buttonCell2.gameObject.SetActive(false);
		buttonCell3.gameObject.SetActive(false);
		buttonCell4.gameObject.SetActive(false);
		
		content.localPosition = new Vector3(0,30,0);
	}

	/// <summary>
	/// Each push from the first to the fourth fills the next row. It lowers content by 7.5 and
	/// grows the background by 150 (320.1, 470.1, 620.1, 770.1). It also moves the cancel button up
	/// (5.2, 27.1, 49.6, 73.1).
	/// </summary>
	public void PushTimer(int timerId)
	{
		BaseTimer timer = TimerEngine.Instance.timers[timerId];
		currentNotificationsCount++;
		if (currentNotificationsCount == 1) {
			cell1Timer = timerId;
			buttonCell1.gameObject.SetActive(true);
			name1.text = timer.timerName;
		
			if (timer.timerType == TimerType.SandTimer) {
				icon1.SetSprite("btn_sandtimer");
			} else if (timer.timerType == TimerType.Countdown) {
				icon1.SetSprite("btn_countdown");
			} else if (timer.timerType == TimerType.KitchenTimer) {
				icon1.SetSprite("btn_kitchentimer");
			} else {
				icon1.SetSprite("btn_multi");
			}
			content.localPosition = new Vector3(0,22.5f,0);
			Vector2 dimensions = dialogBack.dimensions;
			dimensions.y = 320.1f;
			dialogBack.dimensions = dimensions;
			
			Vector2 cancelPosition = buttonCell0Cancel.transform.localPosition;
			cancelPosition.y = 5.2f;
			buttonCell0Cancel.transform.localPosition = cancelPosition;
			
		} else if (currentNotificationsCount == 2) {
			cell2Timer = timerId;
			buttonCell2.gameObject.SetActive(true);
			name2.text = timer.timerName;
			if (timer.timerType == TimerType.SandTimer) {
				icon2.SetSprite("btn_sandtimer");
			} else if (timer.timerType == TimerType.Countdown) {
				icon2.SetSprite("btn_countdown");
			} else if (timer.timerType == TimerType.KitchenTimer) {
				icon2.SetSprite("btn_kitchentimer");
			} else {
				icon2.SetSprite("btn_multi");
			}
			
			content.localPosition = new Vector3(0,15,0);
			Vector2 dimensions = dialogBack.dimensions;
			dimensions.y = 470.1f;
			dialogBack.dimensions = dimensions;

			Vector2 cancelPosition = buttonCell0Cancel.transform.localPosition;
			cancelPosition.y = 27.1f;
			buttonCell0Cancel.transform.localPosition = cancelPosition;
			
		} else if (currentNotificationsCount == 3) {
			cell3Timer = timerId;
			buttonCell3.gameObject.SetActive(true);
			name3.text = timer.timerName;

			if (timer.timerType == TimerType.SandTimer) {
				icon3.SetSprite("btn_sandtimer");
			} else if (timer.timerType == TimerType.Countdown) {
				icon3.SetSprite("btn_countdown");
			} else if (timer.timerType == TimerType.KitchenTimer) {
				icon3.SetSprite("btn_kitchentimer");
			} else {
				icon3.SetSprite("btn_multi");
			}
			
			content.localPosition = new Vector3(0,7.5f,0);
			Vector2 dimensions = dialogBack.dimensions;
			dimensions.y = 620.1f;
			dialogBack.dimensions = dimensions;


			Vector2 cancelPosition = buttonCell0Cancel.transform.localPosition;
			cancelPosition.y = 49.6f;
			buttonCell0Cancel.transform.localPosition = cancelPosition;
			
		} else if (currentNotificationsCount >= 4) {
			// From the fifth push, rows 2 to 4 move up one row before row 4 is overwritten. For
			// example, pushes A, B, C, D, E leave the rows showing B, C, D, E. The icons are
			// copied by sprite id, so each icon keeps its look.
			if (currentNotificationsCount >= 5) {
				cell1Timer = cell2Timer;
				cell2Timer = cell3Timer;
				cell3Timer = cell4Timer;
				
				name1.text = name2.text;
				name2.text = name3.text;
				name3.text = name4.text;
				
				icon1.SetSprite(icon2.spriteId);
				icon2.SetSprite(icon3.spriteId);
				icon3.SetSprite(icon4.spriteId);
				
			} 
			cell4Timer = timerId;
			buttonCell4.gameObject.SetActive(true);
			name4.text = timer.timerName;
			if (timer.timerType == TimerType.SandTimer) {
				icon4.SetSprite("btn_sandtimer");
			} else if (timer.timerType == TimerType.Countdown) {
				icon4.SetSprite("btn_countdown");
			} else if (timer.timerType == TimerType.KitchenTimer) {
				icon4.SetSprite("btn_kitchentimer");
			} else {
				icon4.SetSprite("btn_multi");
			}
			
			content.localPosition = new Vector3(0,0,0);
			Vector2 dimensions = dialogBack.dimensions;
			dimensions.y = 770.1f;
			dialogBack.dimensions = dimensions;

			Vector2 cancelPosition = buttonCell0Cancel.transform.localPosition;
			cancelPosition.y = 73.1f;
			buttonCell0Cancel.transform.localPosition = cancelPosition;
			
		}
	}
}
