/*
 * Runs the alarm-editing screen. It shows two scrolling lists: one of alarms and one of entries
 * named by SFXData.NSoundNameById. The rows are built in Start. Each list's selection is read from
 * the timer at TimerEngine's current index and written back to it. Row taps come in from AlarmRow
 * and go to AlarmRowSelected or AlarmRowSelected2, which preview the sound through FX.Music, move
 * the highlight and save the timer. Activate re-applies the saved state whenever the screen is
 * re-enabled after Start, and DoneAction stops playback and returns to the time editor view.
 */
using UnityEngine;

public class AlarmEditorController : MonoBehaviour 
{
	public static AlarmEditorController Instance { get; private set; }

	public Transform  prefabAlarmRow;
	public Transform  prefabAlarmRow2;

	public Transform  content;
	public ControlScroller scroller;

	/// <summary>
	/// Indexed by row id, so rowsAlarm[i] shows alarm i; filled once in Start.
	/// </summary>
	private AlarmRow[] rowsAlarm = new AlarmRow[SFXData.KAlarmsCount];

	public Transform content2;
	public ControlScroller scroller2;

	/// <summary>
	/// Indexed by row id in the second list, filled in Start alongside rowsAlarm.
	/// </summary>
	private AlarmRow[] rowsAlarm2 = new AlarmRow[SFXData.KNSoundsCount];

	public ControlButton btnDone;

	/// <summary>
	/// Set at the end of Start, so OnEnable knows the rows exist before it calls Activate.
	/// </summary>
	private bool   started;
	
	public Camera cameraScroll1;
	public Camera cameraScroll2;
	
	public ControlButton btnStop;
	public ControlButton btnClose;
	
	public ControlButton btnRepeating;
	public GameObject imgRepeating;
	
	public tk2dSprite title1;
	public tk2dSprite title2;
	
	public Transform bottomPanel;
	
	public ControlButton btnInfo1;
	public ControlButton btnInfo2;

	/// <summary>
	/// Layout in the scrollers' content space: row 0 sits at y 52, and each next row is 13.2 lower,
	/// so row 3 is at 52 − 39.6 = 12.4.
	/// </summary>
	const float KInitialOffset = 52.0f;
	const float KItemHeight = 13.2f;
	const int KItemsPerPage = 5;
	const int KItemsPerPage2 = 5;
	
	/// <summary>
	/// Unity calls OnEnable before the first Start, so on first show started is false and Start
	/// calls Activate itself; on later re-enables this refreshes the already-built rows.
	/// </summary>
	void OnEnable()	{	
		Instance = this;
		
		if ( started )	{
			Activate();
		}
	}
	
	/// <summary>
	/// Returns the timer being edited, or logs and returns null when currentTimerIndex is negative.
	/// </summary>
	public BaseTimer GetTimer()	{
		TimerEngine _te = TimerEngine.Instance;
		if ( _te.currentTimerIndex >= 0 )	{
			return _te.timers[_te.currentTimerIndex]; 
		}
		
		Debug.Log ("PANIC");
		return null;
	}

	/// <summary>
	/// Completion callback for a single alarm play, hiding the stop button once the sound ends by
	/// itself.
	/// </summary>
	void callbackStop()	{
		FX.Music.Stop();
		FX.Music.Unload();
		btnStop.gameObject.SetActive(false);
	}

	/// <summary>
	/// clicked is true for a user tap; Activate passes false, so the call only redraws the
	/// highlight and saves without starting playback.
	/// </summary>
	public void AlarmRowSelected( int id, bool clicked )	{
		// Stops playback when the tapped alarm is the one already playing, and also whenever id is
		// 0, regardless of what is playing.
		if ( FX.Music.IsPlaying() && GetTimer().alarmId == id || id == 0 ) {
			FX.Music.Stop();
			FX.Music.Unload();
			btnStop.gameObject.SetActive(false);
		} else if ( clicked && id != 0 ) {
			btnStop.gameObject.SetActive(true);
			FX.Music.MakeSureSingleIsUp( SFXData.AlarmNameById(id) );
			if ( GetTimer().repeatingAlarm == 1 ) {
				FX.Music.PlayLooped();
			} else {
				FX.Music.PlayOnceWithCallback( callbackStop );
			}						
		}			

		Color transparent = new Color(1, 1, 1, 0); 
		Color opaque = new Color(1, 1, 1, 1);
		Color normalTextColor = new Color( 240 / 255.0f, 252 / 255.0f, 1, 1 );
		Color selectedTextColor = new Color( 198 / 255.0f, 1, 143 / 255.0f, 1);
		
		// Exactly one row, the one whose index equals id, gets an opaque selection sprite and the
		// green text color; every other row gets a transparent sprite and the normal color.
		for (int i = 0; i < SFXData.KAlarmsCount; i++) {
			AlarmRow ar = rowsAlarm[i];
			
			if ( i == id ) {
				ar.sel.color = opaque;
				ar.txt.color = selectedTextColor;
			} else {
				ar.sel.color = transparent;
				ar.txt.color = normalTextColor;
			}
		}
					
		// The choice is stored on the timer even when the call only stopped playback.
		GetTimer().alarmId = id;
		GetTimer().SaveData(false);
	}
	
	/// <summary>
	/// Same flow as AlarmRowSelected for the second list, but it never shows or hides the stop
	/// button, and its preview always plays once.
	/// </summary>
	public void AlarmRowSelected2( int id, bool clicked )	{
		// Tapping the entry already stored on the timer while music plays stops it; id 0 neither
		// plays nor, by itself, stops.
		if ( FX.Music.IsPlaying() && GetTimer().nsoundId == id) {
			FX.Music.Stop();
			FX.Music.Unload();
		} else if ( clicked && id != 0 ) {
			FX.Music.MakeSureSingleIsUp( SFXData.NSoundNameById(id) );
			FX.Music.PlayOnce();
		}			

		Color transparent = new Color(1, 1, 1, 0); 
		Color opaque = new Color(1, 1, 1, 1);
		Color normalTextColor = new Color( 240 / 255.0f, 252 / 255.0f, 1, 1 );
		Color selectedTextColor = new Color( 198 / 255.0f, 1, 143 / 255.0f, 1);
		
		for (int i = 0; i < SFXData.KNSoundsCount; i++) {
			AlarmRow ar = rowsAlarm2[i];
			
			if ( i == id ) {
				ar.sel.color = opaque;
				ar.txt.color = selectedTextColor;
			} else {
				ar.sel.color = transparent;
				ar.txt.color = normalTextColor;
			}
		}
					
		GetTimer().nsoundId = id;
		GetTimer().SaveData(false);
	}
	
	
	void Start()	{
		// Both info buttons hide the two scroll cameras while the info dialog is open and turn
		// them back on from the dialog's close event.
		btnInfo1.ButtonPressedEvent += (ControlButton obj) => {
			cameraScroll1.gameObject.SetActive(false);
			cameraScroll2.gameObject.SetActive(false);

			DialogAlarmInfo dlg = DialogAlarmInfo.NewDialog();
			dlg.OpenDialog();
		    dlg.DialogDidCloseEvent += (DialogBase aDlg) => {
				cameraScroll1.gameObject.SetActive(true);
				cameraScroll2.gameObject.SetActive(true);
			};				
		};
		
		btnInfo2.ButtonPressedEvent += (ControlButton obj) => {
			cameraScroll1.gameObject.SetActive(false);
			cameraScroll2.gameObject.SetActive(false);

			DialogAlarmInfo dlg = DialogAlarmInfo.NewDialog();
			dlg.OpenDialog();
		    dlg.DialogDidCloseEvent += (DialogBase aDlg) => {
				cameraScroll1.gameObject.SetActive(true);
				cameraScroll2.gameObject.SetActive(true);
			};				
		};
		
		btnDone.ButtonPressedEvent += (ControlButton obj) => {
			DoneAction();
		};
		
		btnClose.ButtonPressedEvent += (ControlButton obj) => {
			DoneAction();
		};		
		
		btnStop.ButtonPressedEvent += (ControlButton obj) => {
			FX.Music.Stop();
			FX.Music.Unload();
			btnStop.gameObject.SetActive(false);
		};
		
		// Tapping repeat stops any preview, flips repeatingAlarm between 0 and 1, saves, and then
		// shows the indicator image for the new value.
		btnRepeating.ButtonPressedEvent += (ControlButton obj) => {
			FX.Music.Stop();
			FX.Music.Unload();
			btnStop.gameObject.SetActive(false);
			
			if ( GetTimer().repeatingAlarm == 1 ) {
				GetTimer().repeatingAlarm = 0;
			} else {
				GetTimer().repeatingAlarm = 1;
			}
			
			GetTimer().SaveData(false);
			
			if ( GetTimer().repeatingAlarm == 1 ) {
				imgRepeating.SetActive(true);
			} else {
				imgRepeating.SetActive(false);
			}
		};
		
		// While pressed, the indicator shows the opposite of the saved value as touch feedback;
		// ButtonUpEvent puts back the image for the saved value.
		btnRepeating.ButtonDownEvent += (ControlButton obj) => {
			if ( GetTimer().repeatingAlarm == 1 ) {
				imgRepeating.SetActive(false);
			} else {
				imgRepeating.SetActive(true);
			}			
		};
		
		btnRepeating.ButtonUpEvent += (ControlButton obj) => {
			if ( GetTimer().repeatingAlarm == 1 ) {
				imgRepeating.SetActive(true);
			} else {
				imgRepeating.SetActive(false);
			}			
		};
		
		// Matches the scroll cameras' zoom to the main camera so the list content lines up with
		// the rest of the screen.
		cameraScroll1.orthographicSize = Camera.main.orthographicSize;
		cameraScroll2.orthographicSize = Camera.main.orthographicSize;

		for (int i = 0; i < SFXData.KAlarmsCount; i++) {
			Transform	trans = (Transform)Instantiate( prefabAlarmRow, Vector3.zero, Quaternion.identity ); 
			trans.parent = content;
			trans.localPosition = new Vector3( 0.0f,  KInitialOffset - i * KItemHeight, -2.0f );

			AlarmRow	alarmRow = trans.GetComponent<AlarmRow>();
			
			alarmRow.id = i;
			alarmRow.isAlarm = true;
			alarmRow.btn.hitBoxFilter = scroller;
			alarmRow.txt.text = SFXData.AlarmNameById(i);
			rowsAlarm[i] = alarmRow;
		}
		
		// The scroll range covers every row at KItemHeight each, matching the row positions set
		// above.
		scroller.contentLength = KItemHeight * SFXData.KAlarmsCount;
		
		for (int i = 0; i < SFXData.KNSoundsCount; i++) {
			Transform	trans = (Transform)Instantiate( prefabAlarmRow2, Vector3.zero, Quaternion.identity ); 
			trans.parent = content2;
			trans.localPosition = new Vector3( 0.0f,  KInitialOffset - i * KItemHeight, -2.0f );

			AlarmRow	alarmRow = trans.GetComponent<AlarmRow>();
			
			alarmRow.id = i;
			alarmRow.isAlarm = false;
			alarmRow.btn.hitBoxFilter = scroller2;
			alarmRow.txt.text = SFXData.NSoundNameById(i);
			rowsAlarm2[i] = alarmRow;
		}
		
		scroller2.contentLength = KItemHeight * SFXData.KNSoundsCount;
		
		// PLACE TITLE
		float hw = (float)Screen.width / (float)Screen.height;
		
		// Title scale and offsets come from TimerEngine.LinearY fed the width/height ratio, with
		// values given for a 3/4 screen and a 9/16 screen.
		float scaleTitle = TimerEngine.LinearY( hw, 3.0f/4, 80, 9.0f/16, 150 );
		title1.scale = new Vector3(100, scaleTitle, 100); 

		float offset = TimerEngine.LinearY( hw, 3.0f/4, 67, 9.0f/16, 85 );
		title1.transform.localPosition = new Vector3(0, offset, -0.1f);
		
		title2.scale = new Vector3(100, scaleTitle, 100); 

		float offset2 = TimerEngine.LinearY( hw, 3.0f/4, 3, 9.0f/16, 1 );
		title2.transform.localPosition = new Vector3(0, offset2, -0.1f);
		
		
		// SCROLLER
		float scaleScrollerSize = TimerEngine.LinearY( hw, 3.0f/4, 0.9f, 9.0f/16, 1.0f );
		// Both scrollers get the same vertical factor; AlarmRow computes the same value and
		// inverts it on its text.
		scroller.transform.localScale = new Vector3( 1.0f, scaleScrollerSize, 1.0f );
		scroller2.transform.localScale = new Vector3( 1.0f, scaleScrollerSize, 1.0f );
		
		float offset3 = TimerEngine.LinearY( hw, 3.0f/4, 5.0f, 9.0f/16, 9.0f );
		scroller.transform.localPosition = new Vector3( 0, offset3, -20.4f );
		
		float offset4 = TimerEngine.LinearY( hw, 3.0f/4, -59.6f, 9.0f/16, -78.0f );
		scroller2.transform.localPosition = new Vector3( 0, offset4, -20.4f );
		
		// BOTTOM PANEL
		float offset5 = TimerEngine.LinearY( hw, 3.0f/4, -67.0f, 9.0f/16, -89.3f );
		// Places the bottom panel by the same ratio-based rule as the titles and scrollers.
		bottomPanel.localPosition = new Vector3( 0, offset5, -1.0f );
		
		started = true;
		Activate();
	}
	
	/// <summary>
	/// Shared by the done and close buttons. It stops and unloads any preview before switching to
	/// the time editor.
	/// </summary>
	public void DoneAction()	{
		FX.Music.Stop();
		FX.Music.Unload();
		btnStop.gameObject.SetActive(false);
		
		TimerEngine.Instance.ActivateView( TimerView.TimeEditor );
	}
	
	/// <summary>
	/// Chooses a scroll offset that brings the selected alarm into view, with 5 rows per page. Ids
	/// below 4 show the first page. Ids above KAlarmsCount − 5 clamp so the last page fills the
	/// view. Otherwise the selected row sits one row below the top, so id 6 gives (6 − 1) × 13.2 =
	/// 66.
	/// </summary>
	private void ScrollTo( int id )	{
		float scrollOffset = 0;
		
		if ( id < 4 ) { // first page
			scrollOffset = 0;
		} else if ( id > SFXData.KAlarmsCount - KItemsPerPage ) {
			scrollOffset = (SFXData.KAlarmsCount - KItemsPerPage) * KItemHeight;
		} else {
			scrollOffset = (id - 1) * KItemHeight;
		}
		
		scroller.scrollOffset = scrollOffset;
	}
	
	private void ScrollTo2( int id )	{
		float scrollOffset = 0;
		
		if ( id < 4 ) { // first page
			scrollOffset = 0;
		} else if ( id > SFXData.KNSoundsCount - KItemsPerPage2 ) {
			scrollOffset = (SFXData.KNSoundsCount - KItemsPerPage2) * KItemHeight;
		} else {
			scrollOffset = (id - 1) * KItemHeight;
		}
		
		scroller2.scrollOffset = scrollOffset;
	}
	
	/// <summary>
	/// Restores the screen from the current timer: the highlights, the scroll positions, the stop
	/// button (shown only while music is already playing) and the repeat indicator.
	/// </summary>
	void	Activate()	{
		AlarmRowSelected( GetTimer().alarmId, false );
		AlarmRowSelected2( GetTimer().nsoundId, false );
		
		ScrollTo( GetTimer().alarmId );
		ScrollTo2( GetTimer().nsoundId );
		
		if ( FX.Music.IsPlaying() ) {
			btnStop.gameObject.SetActive(true);
		} else {
			btnStop.gameObject.SetActive(false);
		}
		
		if ( GetTimer().repeatingAlarm == 1 ) {
			imgRepeating.SetActive(true);
		} else {
			imgRepeating.SetActive(false);
		}
	}
	
}
