/*
 * Holds one list row: its id, its text, its selection sprite, and whether it belongs to the alarm
 * list or the second list. Taps are forwarded to the matching selection method on
 * AlarmEditorController.Instance. Start also sizes the text to the screen's aspect ratio.
 */
using UnityEngine;

public class AlarmRow : MonoBehaviour 
{
	public TextMesh		txt;
	public ControlButton	btn;
	
	public tk2dSprite sel;
	
	public int id;
	/// <summary>
	/// Chooses which controller list receives this row's taps; the controller sets it for each row
	/// it creates.
	/// </summary>
	public bool isAlarm = true;
	
	void OnEnable()	{	}
	
	public BaseTimer GetTimer()	{
		TimerEngine _te = TimerEngine.Instance;
		if ( _te.currentTimerIndex >= 0 )	{
			return _te.timers[_te.currentTimerIndex]; 
		}
		
		Debug.Log ("PANIC");
		return null;
	}
	
	void Start()	{
		btn.ButtonPressedEvent += (ControlButton obj) => {
			if ( isAlarm ) {
				AlarmEditorController.Instance.AlarmRowSelected( id, true );
			} else {
				AlarmEditorController.Instance.AlarmRowSelected2( id, true );
			}
		};
		
		float hw = (float)Screen.width / (float)Screen.height;
		
		float scaleScroller = TimerEngine.LinearY( hw, 3.0f/4, 0.9f, 9.0f/16, 1.0f );
		// Inverting the controller's vertical scroller factor on the text's Y axis offsets that
		// factor, for example 1 / 0.9 ≈ 1.11 on a 3/4 screen.
		float scaleScrollerInverted = 1.0f / scaleScroller;
		txt.transform.localScale = new Vector3( 1.0f, scaleScrollerInverted, 1.0f );

		float charSize = TimerEngine.LinearY( hw, 3.0f/4, 2.0f, 9.0f/16, 2.4f );
		txt.characterSize = charSize;
	}
}
