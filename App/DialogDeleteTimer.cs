/*
 * Asks for confirmation before deleting a timer, naming it by timerName. Nothing here deletes
 * anything: the only outcome is YesPressed, which is true after Yes and false after Cancel. Both
 * buttons close the dialog first and swap icon and text colors while held.
 */
using UnityEngine;

public class DialogDeleteTimer : DialogBase
{
	public Transform content;
	public ControlButton buttonYes;
	public ControlButton buttonCancel;
	public TextMesh txtTimerName;
	int timerId;
	public bool YesPressed;

	public TextMesh txtYes;
	public TextMesh txtCancel;
	public tk2dSprite icYes;
	public tk2dSprite icCancel;

	#region static methods
	public static DialogDeleteTimer NewDialog(int aTimerId)
	{
		var go = (GameObject)GameObject.Instantiate (Resources.Load ("DialogDeleteTimer", typeof(GameObject)) as GameObject);
		var dialog = go.GetComponent<DialogDeleteTimer> ();
		dialog.Setup (aTimerId);
		return dialog;
	}
	#endregion

	#region MonoBehaviour methods
	void Awake()
	{
		// YesPressed is set only after CloseDialog returns.
		buttonYes.ButtonPressedEvent += (ControlButton source) => {
			CloseDialog();
			YesPressed = true;
		};

		buttonYes.ButtonDownEvent += (ControlButton a) => {
			icYes.SetSprite("img_done_a");
			icYes.color = Color.white;
			txtYes.color = Color.white;
		};

		buttonYes.ButtonUpEvent += (ControlButton a) => {
			icYes.SetSprite("img_done");
			icYes.color = new Color (198.0f / 255.0f, 1.0f, 145.0f / 255.0f);
			txtYes.color = new Color (198.0f / 255.0f, 1.0f, 145.0f / 255.0f);
		};

		buttonCancel.ButtonPressedEvent += (ControlButton source) => {
			CloseDialog();
			YesPressed = false;
		};

		buttonCancel.ButtonDownEvent += (ControlButton a) => {
			icCancel.SetSprite("btn_cancelA");
			icCancel.color = Color.white;
			txtCancel.color = Color.white;
		};

		buttonCancel.ButtonUpEvent += (ControlButton a) => {
			icCancel.SetSprite("btn_cancel");
			icCancel.color = new Color (183.0f / 255.0f, 1.0f, 1.0f);
			txtCancel.color = new Color (164.0f / 255.0f, 1.0f, 1.0f);
		};
	}
	#endregion

	/// <summary>
	/// aTimerId is a full index into timers, not a page-local id as in DialogCluster.
	/// </summary>
	private void Setup(int aTimerId)
	{
		timerId = aTimerId;
		var tmr = TimerEngine.Instance.timers [timerId];
		txtTimerName.text = tmr.timerName;
	}
}
