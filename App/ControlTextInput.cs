/*
 * Single-line text field. Setting isSelected to true starts a looping cursor fade and opens the
 * on-screen keyboard, or in the Windows or OSX editor polls Input.inputString, until the field is
 * deselected. Setting it to false stops the fade and hides the cursor. Every text change goes
 * through the text setter, which truncates the string, shows the tail that fits within fieldLength
 * on the label and its shadow, and moves the cursor to the end of the label. SelectedChangeEvent
 * fires on each assignment to isSelected.
 */
using UnityEngine;
using System.Collections;

public class ControlTextInput : ControlBase {
	public delegate void TextInputHandlerDelegate(ControlTextInput source);

	public TextMesh inputLabel;
	public TextMesh inputLabelShadow;
	public tk2dSprite cursor;
	public int maxCharacterLength = 30;
	public float fieldLength = 1f;
	
	private string _text = string.Empty;
    public string text {
        get { return _text; }
        set {
            _text = value;
            // For example, with a limit of 30, a 35-character string keeps its first 30
            // characters.
            if (_text.Length > maxCharacterLength) {

                _text = _text.Substring(0, maxCharacterLength);
            }

            FormatTextForDisplay(_text);
            updateCursorPosition();
        }
    }
	private bool _isSelected = false;
    public bool isSelected {
        get { return _isSelected; }
        set {
            _isSelected = value;
            UpdateSelection();
        }
    }
    public event TextInputHandlerDelegate SelectedChangeEvent;

	private GoTweenChain tweenCursor;

	private TouchScreenKeyboard keyboard;

	protected override void Start() {
		base.Start();
	}

	private void animateCursor(Color color) {
		cursor.color = color;
	}

	private void updateCursorPosition() {
		Vector3 lp = cursor.transform.localPosition;
		// Divides the label's world width by its scale so the cursor sits at the end of the text
		// in local units.
		lp.x = inputLabel.renderer.bounds.size.x / inputLabel.transform.lossyScale.x;
		cursor.transform.localPosition = lp;
	}

	private void UpdateSelection() {
		if (_isSelected) {
			cursor.renderer.enabled = true;
			Color c = cursor.color;
			c.a = 0.0f;
			// The chain is built once and restarted afterwards. It waits 0.25 s, fades the alpha
			// to 0 over 0.1 s, waits 0.3 s, and then ping-pongs without end.
			if (tweenCursor == null) {
				tweenCursor = new GoTweenChain(new GoTweenCollectionConfig().setIterations(-1, GoLoopType.PingPong));
				tweenCursor.appendDelay(0.25f)
					.append(new GoTween(cursor, 0.1f, new GoTweenConfig().colorProp("color", c)))
					.appendDelay(0.3f).play();
			} else {
				tweenCursor.restart();
			}
			updateCursorPosition();
			// The device keyboard is used everywhere except in the two editors, which read
			// keystrokes instead.
			if (Application.platform != RuntimePlatform.WindowsEditor &&
				Application.platform != RuntimePlatform.OSXEditor) {
				TouchScreenKeyboard.hideInput = false;
				keyboard = TouchScreenKeyboard.Open(text, TouchScreenKeyboardType.Default, false, false, false, false);
				StartCoroutine(TouchScreenKeyboardLoop());
			} else {
				StartCoroutine(KeyboardLoop());
			}
		} else {
			if (tweenCursor != null) {
				tweenCursor.pause();
			}
			Go.killAllTweensWithTarget(cursor);
			cursor.renderer.enabled = false;
		}
		if (SelectedChangeEvent != null) {
			SelectedChangeEvent(this);
		}
	}

	/// <summary>
	/// Copies the keyboard text every frame until it is done, inactive or cancelled, takes a final
	/// copy, and then deselects, which also stops the cursor.
	/// </summary>
	private IEnumerator TouchScreenKeyboardLoop() {
		while (keyboard != null) {
			if (keyboard.done || !keyboard.active || keyboard.wasCanceled)
				break;
			text = keyboard.text;
			yield return null;
		}
		if (keyboard != null)
			text = keyboard.text;
		if (_isSelected)
			isSelected = false;
	}

	/// <summary>
	/// Runs while the field is selected. For example, "ab" with input "\bc" becomes "ac". Enter or
	/// Return deselects, and because the result is written only while still selected, that frame's
	/// edits are dropped.
	/// </summary>
	private IEnumerator KeyboardLoop() {
		while (_isSelected) {
			bool change = false;
			string newText = text;
			string inputString = Input.inputString;
			foreach (char ch in inputString) {
				switch (ch) {
				case '\b':
					if (newText.Length != 0) {
						newText = newText.Substring(0, newText.Length - 1);
						change = true;
					}
					break;
				case '\n':
				case '\r':
					isSelected = false;
					break;
				default:
					newText = newText + ch;
					change = true;
					break;
				}
			}
			if (change) {
				if (_isSelected)
					text = newText;
			}
			yield return null;
		}
	}

	/// <summary>
	/// Removes leading characters until the rendered width fits fieldLength, so the end of the text
	/// stays visible. _text itself keeps the full string.
	/// </summary>
	private void FormatTextForDisplay(string modifiedText) {
		inputLabel.text = modifiedText;
		while (inputLabel.renderer.bounds.extents.x * 2.0f > fieldLength) {
			modifiedText = modifiedText.Substring(1, modifiedText.Length - 1);
			inputLabel.text = modifiedText;
		}
		inputLabelShadow.text = modifiedText;
	}

	private void OnDestroy() {
		// The chain is removed from Go so it does not outlive this object.
		Go.removeTween(tweenCursor);
	}

	/// <summary>
	/// Deactivating the keyboard ends TouchScreenKeyboardLoop on its next frame, which then
	/// deselects the field.
	/// </summary>
	public void HideKeyboard() {
		if (keyboard != null)
			keyboard.active = false;
	}
}
