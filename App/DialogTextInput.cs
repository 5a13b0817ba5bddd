/*
 * A modal text prompt that reports the edited text in inputText and the outcome in queryResult.
 * queryResult is -1 while the prompt is open, 1 for OK or when the field loses focus, and 0 for
 * Cancel. Editing starts shortly after the dialog opens, and every way of closing copies the field
 * text back into inputText.
 */
using UnityEngine;

public class DialogTextInput : DialogBase {
	public ControlTextInput fieldInputText;
	
	public TextMesh txtMessage;
	public TextMesh txtMessageShadow;
	
	public ControlButton btnOk;
	public ControlButton btnCancel;
	
	public string inputText = string.Empty;
	public int queryResult = -1;

	public static DialogTextInput NewDialog(string aMessageText,string aText){
		string prefabName = "DialogTextInput";
		// The editor and device builds load different prefabs, with "D" appended for non-editor
		// platforms.
		if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor)
		{
			prefabName = "DialogTextInputD";
		}

		GameObject goPopup = ((GameObject) Instantiate(Resources.Load(prefabName,typeof(GameObject)) as GameObject));
		DialogTextInput diagTextInput = goPopup.GetComponent<DialogTextInput>();
		diagTextInput.Setup(aMessageText,aText);
		
		return diagTextInput ;
	}

	void Awake(){
		fieldInputText.SelectedChangeEvent += SelectedChange_fieldTextInput;
		btnOk.ButtonPressedEvent +=  BtnOk_Pressed;
		btnCancel.ButtonPressedEvent +=  BtnCancel_Pressed;
	}
	
	private void Setup(string aMessageText,string aText){
		inputText = aText;
		fieldInputText.text = aText;
		txtMessage.text = aMessageText;
		txtMessageShadow.text = aMessageText;
	}
	
	private void StartEditing()
	{
		fieldInputText.isSelected = true;
	}
	
	private void SelectedChange_fieldTextInput(ControlTextInput field)
	{
		// Leaving the field counts as confirming, in the same way as pressing OK.
		if (!field.isSelected)
		{
			queryResult = 1;
			CloseDialog();
		}
	}
	
	public override void OpenDialog()
	{
		// Selection is delayed by 0.1 seconds through Invoke, so StartEditing runs after the base
		// open has completed.
		Invoke("StartEditing",0.1f);
		
		base.OpenDialog();
	}
	
	public override void CloseDialog()
	{
		// Copying here covers every exit path: OK, Cancel and losing focus.
		inputText = fieldInputText.text;
		
		base.CloseDialog();
	}
	
	private void BtnOk_Pressed(ControlButton source)
	{
		// Unsubscribing before hiding the keyboard means no later deselection can reach
		// SelectedChange_fieldTextInput. Without it, a Cancel could end with queryResult set to 1.
		fieldInputText.SelectedChangeEvent -= SelectedChange_fieldTextInput;
		fieldInputText.HideKeyboard();
		
		queryResult = 1;
		CloseDialog();
	}
	
	private void BtnCancel_Pressed(ControlButton source)
	{
		fieldInputText.SelectedChangeEvent -= SelectedChange_fieldTextInput;
		fieldInputText.HideKeyboard();
		
		queryResult = 0;
		CloseDialog();
	}
}
