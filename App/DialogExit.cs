/*
 * Exit confirmation whose message includes the name from TimerEngine.AppName. Setup clears
 * YesPressed, and each button closes the dialog and then records the choice in it. Both buttons
 * swap icon and text colors while they are held.
 */
using UnityEngine;

public class DialogExit : DialogBase
{
	public Transform content;
	public ControlButton buttonYes;
	public ControlButton buttonCancel;
	public TextMesh txtMsg;
	public bool YesPressed;

	public TextMesh txtYes;
	public TextMesh txtCancel;
	public tk2dSprite icYes;
	public tk2dSprite icCancel;

	#region static methods
	public static DialogExit NewDialog()
	{
		var go = (GameObject)GameObject.Instantiate (Resources.Load ("DialogExit", typeof(GameObject)) as GameObject);
		var dialog = go.GetComponent<DialogExit> ();
		dialog.Setup ();
		return dialog;
	}
	#endregion

	#region MonoBehaviour methods
	void Awake()
	{
		// Yes records true and Cancel records false, each after CloseDialog.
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
	/// Clearing YesPressed here means the flag reads false until Yes is pressed.
	/// </summary>
	private void Setup()
	{
		YesPressed = false;
		txtMsg.text = "Exit " + TimerEngine.Instance.AppName() + "?";
	}
}
