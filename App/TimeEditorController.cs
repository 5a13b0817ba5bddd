/*
 * Lets the user set the duration of the current timer, either by typing digits on a keypad or by
 * turning three rollers for hours, minutes and seconds. Activate loads the timer's target time
 * into both the keypad digit fields and the roller values, then shows only the panel for the edit
 * mode stored on TimerEngine. Keypad presses go through Digit, SelectPart and Next, and SaveTime
 * resets the timer from whichever set of fields the current mode uses. Start wires all button
 * events, lays out panels from the screen ratio and builds the roller rows, and it must run before
 * Activate can be called from OnEnable.
 */
using System;
using UnityEngine;

public class TimeEditorController : MonoBehaviour
{
    /// <summary>
    /// Seconds per minute and per hour, used by SaveTime to turn the edited fields into a total
    /// number of seconds.
    /// </summary>
    const int MINUTES = 60;
    const int HOURS = 3600;

    /// <summary>
    /// Assigned in OnEnable, so it refers to the most recently enabled editor.
    /// </summary>
    public static TimeEditorController Instance { get; private set; }

    public ControlButton btnDone;
    public ControlButton btnClose;
    public ControlButton btnMode;

    public Transform TopPanel;

    public ControlButton btnTimerName;
    public TextMesh txtTimerName;

    public ControlButton btnAlarmName;
    public TextMesh txtAlarmName;

    public Transform ButtonsMode;
    public TimerDisplay timerDisplay;

    public ControlButton btnH;
    public ControlButton btnM;
    public ControlButton btnS;

    public Transform buttonsPanel;

    public ControlButton btn1;
    public ControlButton btn2;
    public ControlButton btn3;
    public ControlButton btn4;
    public ControlButton btn5;
    public ControlButton btn6;
    public ControlButton btn7;
    public ControlButton btn8;
    public ControlButton btn9;
    public ControlButton btn0;
    public ControlButton btnDel;
    public ControlButton btnNext;

    public Transform RollerMode;

    public Camera cameraScroll;
    public Transform prefabRollerRow1;

    public Transform content1;
    public ControlScrollerRoller scroller1;

    public Transform content2;
    public ControlScrollerRoller scroller2;

    public Transform content3;
    public ControlScrollerRoller scroller3;

    public Transform img_line_wide;


    // =================================================
    // KEYPAD SETTINGS
    // =================================================
    public Color normalColor = new Color(0.89019608f, 0.98039216f, 1f, 1f);
    /// <summary>
    /// Highlight color for the selected display part and for pressed keys and labels; normalColor
    /// is the resting color.
    /// </summary>
    public Color activeColor = new Color(0.77647060f, 1f, 0.56078434f, 1f);

    // =================================================

    private int cS1, cS2;
    /// <summary>
    /// Keypad state: each part is held as a tens digit (x1) and a ones digit (x2).
    /// </summary>
    private int cM1, cM2;
    private int cH1, cH2;
    /// <summary>
    /// Selected keypad part: 0 = seconds, 1 = minutes, 2 = hours, as used by Digit and Next.
    /// </summary>
    private int cPart;
    /// <summary>
    /// 0 when the next keypress starts a fresh value for the selected part, 1 when it completes the
    /// second digit.
    /// </summary>
    private int cPartDigit;
    /// <summary>
    /// Roller state, stored as whole values rather than digit pairs.
    /// </summary>
    private int rS, rM, rH;

    /// <summary>
    /// Set at the end of Start so OnEnable only calls Activate once the buttons are wired and the
    /// roller rows exist; on the first enable Start calls Activate itself.
    /// </summary>
    bool started = false;

    void OnEnable()
    {
        Instance = this;

        if (started)
        {
            Activate();
        }
    }

    /// <summary>
    /// Joins two digits as text and parses the result, for example 4 and 5 give "45" = 45, and 0
    /// and 7 give "07" = 7.
    /// </summary>
    public int Unite(int i1, int i2)
    {
        return Int32.Parse(i1.ToString("0")+i2.ToString("0"));
    }

    /// <summary>
    /// Returns null after logging when TimerEngine has no current timer index (negative value).
    /// </summary>
    public BaseTimer GetTimer()
    {
        TimerEngine te = TimerEngine.Instance;
        if (te.currentTimerIndex >= 0)
        {
            return te.timers[te.currentTimerIndex];
        }
        Debug.Log("PANIC");
        return null;
    }

    /// <summary>
    /// Writes the edited duration to the current timer, reading the keypad digits or the roller
    /// values depending on the stored edit mode.
    /// </summary>
    public void SaveTime()
    {
        BaseTimer timer = GetTimer();

        if (TimerEngine.Instance.timeEditMode == TimeEditMode.Keypad)
        {
            // Example: hours 01, minutes 30, seconds 05 give 5 + 60*30 + 3600*1 = 5405 seconds.
            float time = Unite(cS1, cS2) + MINUTES * Unite(cM1, cM2) + HOURS * Unite(cH1, cH2);
            timer.Reset(time);
        }
        else
        { // roller
            // Example: rH 2, rM 0, rS 15 give 15 + 0 + 7200 = 7215 seconds.
            float time = rS + MINUTES * rM + HOURS * rH;
            timer.Reset(time);
        }
    }


    /// <summary>
    /// Resetting cPartDigit makes the next digit start a new two-digit value for this part instead
    /// of shifting into the old one.
    /// </summary>
    void SelectPart( int part )
    {
        cPart = part;
        cPartDigit = 0;
        timerDisplay.ColorEditor(normalColor, activeColor, part);
    }

    /// <summary>
    /// Moves the selection hours (2) to minutes (1) to seconds (0), then back to hours; a cPart
    /// outside 0 to 2 is left unchanged.
    /// </summary>
    void Next()
    {
        if (cPart == 0)
        {
            SelectPart(2);
        }
        else if (cPart == 1)
        {
            SelectPart(0);
        }
        else if (cPart == 2)
        {
            SelectPart(1);
        }
    }

    /// <summary>
    /// Clears every digit, shows 00:00:00, selects hours and saves, so the timer is reset to zero
    /// seconds.
    /// </summary>
    void Del()
    {
        cS1 = 0;
        cS2 = 0;
        cM1 = 0;
        cM2 = 0;
        cH1 = 0;
        cH2 = 0;

        timerDisplay.SetEditor(cH1, cH2, cM1, cM2, cS1, cS2);

        SelectPart(2);
        SaveTime();
    }

    /// <summary>
    /// Each part takes two presses: the first sets the value to 0d, and the second shifts that
    /// digit into the tens place, adds the new digit and moves on to the next part. The display and
    /// the timer are updated after every press.
    /// </summary>
    void Digit(int d)
    {

        if (cPart == 0)
        {  // Sec
            if (cPartDigit == 0)
            {
                cS1 = 0;
                cS2 = d;
                cPartDigit = 1;
            }
            else
            {
                // Minutes and seconds stop at 59. If the first digit was 6 to 9, the second press
                // sets 59 and discards the new digit, so 7 then 3 gives 59, while 4 then 5 gives
                // 45.
                if (cS2 > 5)
                {
                    cS1 = 5;
                    cS2 = 9;
                }
                else
                {
                    cS1 = cS2;
                    cS2 = d;
                }
                Next();
            }
        }
        else if (cPart == 1)
        { // Min
            if (cPartDigit == 0)
            {
                cM1 = 0;
                cM2 = d;
                cPartDigit = 1;
            }
            else
            {
                if (cM2 > 5)
                {
                    cM1 = 5;
                    cM2 = 9;
                }
                else
                {
                    cM1 = cM2;
                    cM2 = d;
                }
                Next();
            }
        }
        else if (cPart == 2)
        { // H
            if (cPartDigit == 0)
            {
                cH1 = 0;
                cH2 = d;
                cPartDigit = 1;
            }
            else
            {
                // Hours have no upper clamp, so two presses can give any value from 00 to 99.
                cH1 = cH2;
                cH2 = d;
                Next();
            }
        }

        timerDisplay.SetEditor(cH1, cH2, cM1, cM2, cS1, cS2);
        SaveTime();
    }

    /// <summary>
    /// Stores one roller value by its ScrollerTimerMode; an unmatched mode is ignored. The value is
    /// not saved here but on mode switch, rename, alarm edit or Done.
    /// </summary>
    public void RollerSelect(int mode, int value)
    {
        if (mode == ScrollerTimerMode.Hour)
        {
            rH = value;
        }
        else if (mode == ScrollerTimerMode.Minute)
        {
            rM = value;
        }
        else if (mode == ScrollerTimerMode.Second)
        {
            rS = value;
        }
    }

    /// <summary>
    /// Wires all button events, positions the panels for the current screen ratio and fills the
    /// three rollers, then marks the editor started and shows the current timer.
    /// </summary>
    void Start ()
    {
        btnH.ButtonPressedEvent += delegate(ControlButton sender) {
            SelectPart(2);
        };
        btnM.ButtonPressedEvent += delegate(ControlButton sender) {
            SelectPart(1);
        };
        btnS.ButtonPressedEvent += delegate(ControlButton sender) {
            SelectPart(0);
        };
        btn1.ButtonPressedEvent += delegate(ControlButton sender) {
            Digit(1);
        };
        btn2.ButtonPressedEvent += delegate(ControlButton sender) {
            Digit(2);
        };
        btn3.ButtonPressedEvent += delegate(ControlButton sender) {
            Digit(3);
        };
        btn4.ButtonPressedEvent += delegate(ControlButton sender) {
            Digit(4);
        };
        btn5.ButtonPressedEvent += delegate(ControlButton sender) {
            Digit(5);
        };
        btn6.ButtonPressedEvent += delegate(ControlButton sender) {
            Digit(6);
        };
        btn7.ButtonPressedEvent += delegate(ControlButton sender) {
            Digit(7);
        };
        btn8.ButtonPressedEvent += delegate(ControlButton sender) {
            Digit(8);
        };
        btn9.ButtonPressedEvent += delegate(ControlButton sender) {
            Digit(9);
        };
        btn0.ButtonPressedEvent += delegate(ControlButton sender) {
            Digit(0);
        };
        btnNext.ButtonPressedEvent += delegate(ControlButton sender) {
            Next();
        };
        btnDel.ButtonPressedEvent += delegate(ControlButton sender) {
            Del();
        };
        btnMode.ButtonPressedEvent += delegate(ControlButton sender) {
            // Saving before the mode flips keeps the time edited in the old mode, and Activate
            // then reloads it from the timer into the new mode's fields.
            SaveTime();
            if (TimerEngine.Instance.timeEditMode == TimeEditMode.Keypad)
            {
                TimerEngine.Instance.timeEditMode = TimeEditMode.Roller;
                TimerEngine.Instance.SaveData();
            }
            else
            { // roller
                TimerEngine.Instance.timeEditMode = TimeEditMode.Keypad;
                TimerEngine.Instance.SaveData();
            }

            Activate();

        };
        btnDone.ButtonPressedEvent += delegate(ControlButton sender) {
            DoneAction();
        };
        btnClose.ButtonPressedEvent += delegate(ControlButton sender) {
            DoneAction();
        };
        btnTimerName.ButtonPressedEvent += delegate(ControlButton sender) {
            // The time is saved first so edits are kept on the timer while the rename dialog is
            // open.
            SaveTime();
            DialogTextInput d = DialogTextInput.NewDialog("Timer name", GetTimer().timerName);
            d.DialogWillCloseEvent += DialogRenameTimer_WillClose;
            d.OpenDialog();
        };
        btnAlarmName.ButtonPressedEvent += delegate(ControlButton sender) {
            // Saved before leaving for the alarm editor view, which replaces this one.
            SaveTime();
            TimerEngine.Instance.ActivateView(TimerView.AlarmEditor);
        };

        btnTimerName.ButtonDownEvent += delegate(ControlButton sender) {
            // Label text is highlighted while the name button is held and restored on release.
            txtTimerName.color = activeColor;
        };
        btnAlarmName.ButtonDownEvent += delegate(ControlButton sender) {
            txtAlarmName.color = activeColor;
        };
        btnTimerName.ButtonUpEvent += delegate(ControlButton sender) {
            txtTimerName.color = normalColor;
        };
        btnAlarmName.ButtonUpEvent += delegate(ControlButton sender) {
            txtAlarmName.color = normalColor;
        };

        // =================================================
        // NUMBER EDITOR COLOR
        // =================================================
        btn1.ButtonDownEvent += delegate(ControlButton sender) {
            // Press-and-release feedback for keypad keys is handled by KeyPadDown and KeyPadUp.
            KeyPadDown(btn1);
        };
        btn2.ButtonDownEvent += delegate(ControlButton sender) {
            KeyPadDown(btn2);
        };
        btn3.ButtonDownEvent += delegate(ControlButton sender) {
            KeyPadDown(btn3);
        };
        btn4.ButtonDownEvent += delegate(ControlButton sender) {
            KeyPadDown(btn4);
        };
        btn5.ButtonDownEvent += delegate(ControlButton sender) {
            KeyPadDown(btn5);
        };
        btn6.ButtonDownEvent += delegate(ControlButton sender) {
            KeyPadDown(btn6);
        };
        btn7.ButtonDownEvent += delegate(ControlButton sender) {
            KeyPadDown(btn7);
        };
        btn8.ButtonDownEvent += delegate(ControlButton sender) {
            KeyPadDown(btn8);
        };
        btn9.ButtonDownEvent += delegate(ControlButton sender) {
            KeyPadDown(btn9);
        };
        btn0.ButtonDownEvent += delegate(ControlButton sender) {
            KeyPadDown(btn0);
        };
        btnNext.ButtonDownEvent += delegate(ControlButton sender) {
            KeyPadDown(btnNext);
        };
        btnDel.ButtonDownEvent += delegate(ControlButton sender) {
            KeyPadDown(btnDel);
        };

        // =================================================
        // NUMBER EDITOR COLOR
        // =================================================
        btn1.ButtonUpEvent += delegate(ControlButton sender) {
            KeyPadUp(btn1);
        };
        btn2.ButtonUpEvent += delegate(ControlButton sender) {
            KeyPadUp(btn2);
        };
        btn3.ButtonUpEvent += delegate(ControlButton sender) {
            KeyPadUp(btn3);
        };
        btn4.ButtonUpEvent += delegate(ControlButton sender) {
            KeyPadUp(btn4);
        };
        btn5.ButtonUpEvent += delegate(ControlButton sender) {
            KeyPadUp(btn5);
        };
        btn6.ButtonUpEvent += delegate(ControlButton sender) {
            KeyPadUp(btn6);
        };
        btn7.ButtonUpEvent += delegate(ControlButton sender) {
            KeyPadUp(btn7);
        };
        btn8.ButtonUpEvent += delegate(ControlButton sender) {
            KeyPadUp(btn8);
        };
        btn9.ButtonUpEvent += delegate(ControlButton sender) {
            KeyPadUp(btn9);
        };
        btn0.ButtonUpEvent += delegate(ControlButton sender) {
            KeyPadUp(btn0);
        };
        btnNext.ButtonUpEvent += delegate(ControlButton sender) {
            KeyPadUp(btnNext);
        };
        btnDel.ButtonUpEvent += delegate(ControlButton sender) {
            KeyPadUp(btnDel);
        };

        // Width over height; the layout calls below each pass two (ratio, value) pairs, for ratios
        // 0.75 and 0.5625.
        float screenRatio = (float)Screen.width / (float)Screen.height;

        // =================================================
        // TIMER DISPLAY
        // =================================================
        float timerDisplayY = TimerEngine.LinearY(screenRatio, 0.75f, 33.0f, 0.5625f, 38.7f);
        // The display sits at z -1, in front of items at z 0.
        timerDisplay.transform.localPosition = new Vector3(0.0f, timerDisplayY, -1.0f);

        float timerDisplayScale = TimerEngine.LinearY(screenRatio, 0.75f, 1.1f, 0.5625f, 1.5f);
        timerDisplay.transform.localScale = new Vector3(timerDisplayScale, timerDisplayScale, timerDisplayScale);

        // =================================================
        // TOP PANEL
        // =================================================
        float topPanelY = TimerEngine.LinearY(screenRatio, 0.75f, 58.00f, 0.5625f, 80.9f);
        TopPanel.localPosition = new Vector3(0.0f, topPanelY, 0.0f);        

        // =================================================
        // BUTTONS PANEL
        // =================================================
        float buttonsPanelY = TimerEngine.LinearY(screenRatio, 0.75f, -15.00f, 0.5625f, -32.00f);
        buttonsPanel.localPosition = new Vector3(0.0f, buttonsPanelY, -1.0f);

        float buttonsPanelScaleY = TimerEngine.LinearY(screenRatio, 0.75f, 0.9f, 0.5625f, 1.0f);
        buttonsPanel.localScale = new Vector3(1.0f, buttonsPanelScaleY, 1.0f);

        float bottomButtonsY = TimerEngine.LinearY(screenRatio, 0.75f, -67.22368f, 0.5625f, -89.3f);
        btnDone.transform.localPosition = new Vector3(36.0f, bottomButtonsY, -1.0f);
        btnMode.transform.localPosition = new Vector3(-36.0f, bottomButtonsY, -1.0f);

        float lineY = TimerEngine.LinearY(screenRatio, 0.75f, -57.90f, 0.5625f, -78.9f);
        img_line_wide.localPosition = new Vector3(0.0f, lineY, -1.0f);

        // =================================================
        // ROLLER SETTINGS
        // =================================================
        cameraScroll.orthographicSize = Camera.main.orthographicSize;

        float rollerScale = TimerEngine.LinearY(screenRatio, 0.75f, 1.0f, 0.5625f, 1.25f);
        RollerMode.localScale = new Vector3(rollerScale, rollerScale, rollerScale);

        float rollerY = TimerEngine.LinearY(screenRatio, 0.75f, -4.50f, 0.5625f, 0f);
        RollerMode.localPosition = new Vector3(0, rollerY, -1.0f);

        // Rows are 16.5 units apart, starting at y 64.5 and going downward, so row i sits at 64.5
        // - 16.5*i.
        float item_height = 16.5f;
        float startPosition = 64.5f;

        int nr_rows;

        // Array sizes must match the row counts used in the loops below, or the fill loops index
        // past the end.
        scroller1.textItems = new Transform[64];
        scroller2.textItems = new Transform[64];
        scroller3.textItems = new Transform[104];

        nr_rows = 64;
        for (int i = 0; i < nr_rows; i++)
        {
            Transform t1 = (Transform)Instantiate(prefabRollerRow1, Vector3.zero, Quaternion.identity);
            t1.parent = content1;
            t1.localPosition = new Vector3(0, startPosition - (i * item_height), -2.0f);
            // The first two and last two rows are blank (-1), and row i shows i - 2. With 64 rows
            // the labels run 0 to 59 (i = 2 gives 0, i = 61 gives 59).
            if ((i < 2)||(i > nr_rows-3))
            {
                t1.GetComponent<RollerRow>().SetNumber(-1);
            }
            else
            {
                t1.GetComponent<RollerRow>().SetNumber(i - 2);
            }

            scroller1.textItems[i] = t1;
        }
        // 16.5 * 64 = 1056 units of scrollable content.
        scroller1.contentLength = item_height * nr_rows;
        scroller1.controller = this;
        // The first roller edits seconds, the second minutes and the third hours.
        scroller1.timerMode = ScrollerTimerMode.Second;



        nr_rows = 64;
        for (int i = 0; i < nr_rows; i++)
        {
            Transform t2 = (Transform)Instantiate(prefabRollerRow1, Vector3.zero, Quaternion.identity);
            t2.parent = content2;
            t2.localPosition = new Vector3(0, startPosition - (i * item_height), -2.0f);
            if ((i < 2) || (i > nr_rows - 3))
            {
                t2.GetComponent<RollerRow>().SetNumber(-1);
            }
            else
            {
                t2.GetComponent<RollerRow>().SetNumber(i - 2);
            }

            scroller2.textItems[i] = t2;
        }

        scroller2.contentLength = item_height * nr_rows;
        scroller2.controller = this;
        scroller2.timerMode = ScrollerTimerMode.Minute;

        // 104 rows give hour labels 0 to 99 (i = 101 gives 99) plus two blank rows at each end.
        nr_rows = 104;
        for (int i = 0; i < nr_rows; i++)
        {
            Transform t3 = (Transform)Instantiate(prefabRollerRow1, Vector3.zero, Quaternion.identity);
            t3.parent = content3;
            t3.localPosition = new Vector3(0, startPosition - (i * item_height), -2.0f);
            if ((i < 2) || (i > nr_rows - 3))
            {
                t3.GetComponent<RollerRow>().SetNumber(-1);
            }
            else
            {
                t3.GetComponent<RollerRow>().SetNumber(i - 2);
            }

            scroller3.textItems[i] = t3;
        }

        // 16.5 * 104 = 1716 units of content.
        scroller3.contentLength = item_height * nr_rows;
        scroller3.controller = this;
        scroller3.timerMode = ScrollerTimerMode.Hour;

        // Set before Activate so later OnEnable calls also refresh the view.
        started = true;
        Activate();
    }

    /// <summary>
    /// Shows a pressed key by making its sprite fully opaque white and coloring all child text with
    /// activeColor.
    /// </summary>
    public void KeyPadDown(ControlButton btn)
    {
        btn.sprite.color = new Color(1, 1, 1, 1);

        TextMesh[] texts = btn.transform.GetComponentsInChildren<TextMesh>();
        foreach (TextMesh t in texts)
        {
            t.color = activeColor;
        }
    }

    /// <summary>
    /// Restores a key by setting its sprite alpha to 0 and its child text back to normalColor.
    /// </summary>
    public void KeyPadUp(ControlButton btn)
    {
        btn.sprite.color = new Color(1, 1, 1, 0);

        TextMesh[] texts = btn.transform.GetComponentsInChildren<TextMesh>();
        foreach (TextMesh t in texts)
        {
            t.color = normalColor;
        }
    }

    /// <summary>
    /// Saves the time and returns to the view matching the timer's type; any type other than the
    /// three listed leaves the view unchanged.
    /// </summary>
    public void DoneAction()
    {

        if (TimerEngine.Instance.timeEditMode == TimeEditMode.Keypad)
        {
            // A zero duration is turned into one second before saving, so Done never stores 0
            // seconds from either mode.
            if (cS1 + cS2 + cM1 + cM2 + cH1 + cH2 == 0)
            {
                cS2 = 1;
            }
        }
        else
        { // roller
            if (rS + rM + rH == 0)
            {
                rS = 1;
            }
        }


        SaveTime();
        BaseTimer timer = GetTimer();
        switch (timer.timerType)
        {
            case TimerType.SandTimer:
                TimerEngine.Instance.ActivateView(TimerView.SandTimer);
                break;
            case TimerType.Countdown:
                TimerEngine.Instance.ActivateView(TimerView.Countdown);
                break;
            case TimerType.KitchenTimer:
                TimerEngine.Instance.ActivateView(TimerView.KitchenTimer);
                break;
        }
    }

    /// <summary>
    /// Applies the entered name only when queryResult is 1 and the text is non-empty; otherwise the
    /// name is unchanged.
    /// </summary>
    void DialogRenameTimer_WillClose(DialogBase aDlg)
    {
        DialogTextInput dlg = (DialogTextInput)aDlg;
        if (dlg.queryResult != 1)
        {
            return;
        }

        string name = dlg.inputText;
        if (name.Length > 0)
        {
            GetTimer().timerName = name;

            // The label is updated directly because Activate is not run again while this view
            // stays open.
            txtTimerName.text = name;
            GetTimer().SaveData(false);
        }
    }

    /// <summary>
    /// Tens digit of a value for the keypad display; values of 100 and above show as 9 (see
    /// Digit2), for example 37 gives 3 and 5 gives 0.
    /// </summary>
    private int Digit1(int num)
    {
        if (num >= 100)
        {
            return 9;
        }

        if (num >= 10)
        {
            return num / 10;
        }

        return 0;
    }

    /// <summary>
    /// Ones digit of a value, with 100 and above capped at 9, for example 37 gives 7 and 125 gives
    /// 9, so 125 hours appears as 99.
    /// </summary>
    private int Digit2(int num)
    {
        if (num >= 100)
        {
            return 9;
        }

        if (num >= 10)
        {
            return num - 10 * (num / 10);
        }

        return num;
    }

    /// <summary>
    /// Fills both the keypad and roller fields from the timer, then shows the panel for the stored
    /// mode, so switching modes always starts from the saved time.
    /// </summary>
    void Activate()
    {
        BaseTimer timer = GetTimer();

        txtTimerName.text = timer.timerName;
        txtAlarmName.text = SFXData.AlarmNameById(timer.alarmId);

        TimeSpan ts1 = TimeSpan.FromSeconds(timer.targetTime);
        // TotalHours is truncated, so hours are not limited to 0 to 23. For example, 5405 seconds
        // give h 1, m 30, s 5.
        int h = (int)ts1.TotalHours;
        int m = ts1.Minutes;
        int s = ts1.Seconds;

        cS1 = Digit1(s);
        cS2 = Digit2(s);
        cM1 = Digit1(m);
        cM2 = Digit2(m);
        cH1 = Digit1(h);
        cH2 = Digit2(h);

        // Roller values take the raw components, unlike the keypad digits, which are capped at 99
        // by Digit1 and Digit2.
        rS = s;
        rM = m;
        rH = h;

        if (TimerEngine.Instance.timeEditMode == TimeEditMode.Keypad)
        {
            ButtonsMode.gameObject.SetActive(true);
            RollerMode.gameObject.SetActive(false);
            // Keypad editing always begins on hours, with a fresh two-digit entry.
            SelectPart(2);
            timerDisplay.SetEditor(cH1, cH2, cM1, cM2, cS1, cS2);

            // The mode button shows the icon of the other mode, the one it switches to.
            btnMode.buttonDownSprite = "btn_rollerA";
            btnMode.buttonUpSprite = "btn_roller";
            btnMode.buttonPressedSprite = "btn_rollerA";
            btnMode.UpdateSpriteIds();
        }
        else
        { // roller
            ButtonsMode.gameObject.SetActive(false);
            RollerMode.gameObject.SetActive(true);
            // Moves each roller to the timer's current value: seconds, minutes, then hours.
            scroller1.SetItem(s);
            scroller2.SetItem(m);
            scroller3.SetItem(h);

            btnMode.buttonDownSprite = "btn_keypadA";
            btnMode.buttonUpSprite = "btn_keypad";
            btnMode.buttonPressedSprite = "btn_keypadA";
            btnMode.UpdateSpriteIds();
        }
    }
}
