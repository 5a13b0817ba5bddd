/*
 * Runs one timer's screen. Each frame it copies the current BaseTimer's readout and completion
 * into timerDisplay and timerMask, and it recolours a set of tk2d sprites with Go tweens as the
 * timer changes state. OnEnable takes the timer from TimerEngine.Instance and calls Activate,
 * which picks toWarm, toCold, Finish and toRed from the timer's state. The button handlers wired
 * in Start change the state and call the matching method. One-shot colour tweens are kept in
 * shared fields so CancelAllTweens can stop them, and three looping chains built in Start are only
 * paused and resumed.
 */
using UnityEngine;

public class SandTimerController : MonoBehaviour
{
    public Transform title;
    public Transform line;
    public Transform objectContainer;

    public tk2dSprite imgFill1;
    public tk2dSprite imgFill2;
    public tk2dSprite imgFillLine;
    public tk2dSprite imgFillLine1;
    public tk2dSprite imgRound1;
    public tk2dSprite imgRound2;
    public tk2dSprite imgRound2_1;
    public tk2dSprite imgRound2_2;
    public tk2dSprite imgRound1_1;
    public tk2dSprite imgRound1_2;

    public ControlButton btnClose;
    public ControlButton btnPlayStop;
    public ControlButton btnReset;
    public ControlButton btnReset1;

    public TextMesh txtTitle;
    public TextMesh txtTitleShadow;

    /// <summary>
    /// Set from TimerEngine in every OnEnable, which Unity runs before Start and before any Update,
    /// so the handlers and Update below always read the timer picked at the most recent enable.
    /// </summary>
    BaseTimer timer;
    /// <summary>
    /// Last blink step, already offset by two, that started a blink; -1 means no blink yet, which
    /// lets the first step (value 2) pass the "greater than secondsPast + 2" test in Update.
    /// </summary>
    int secondsPast = -1;

    public TimerDisplay timerDisplay;
    public IndicatorMaskSand timerMask;

    /// <summary>
    /// True once Finish has been applied for the current Done state, so Update calls Finish only on
    /// the first Done frame.
    /// </summary>
    private bool finished = false;
    /// <summary>
    /// Set when blinking should stop: after the blink time is reached, or when the screen opens on
    /// an already finished timer.
    /// </summary>
    private bool blinkingDone = false;

    /// <summary>
    /// Endless loops that pulse the two round sprite groups; built once in Start, paused in
    /// OnDisable and resumed in OnEnable rather than rebuilt.
    /// </summary>
    GoTweenChain tweenChainR1;
    GoTweenChain tweenChainR2;

    /// <summary>
    /// Endless ping-pong loop that scales the two fill line sprites.
    /// </summary>
    GoTweenChain tweenChain;

    /// <summary>
    /// The play/stop button's bounce; destroyed and rebuilt each time it is triggered, so only one
    /// bounce runs at a time.
    /// </summary>
    GoTweenFlow tweenFlowStart;
    /// <summary>
    /// Seconds gathered while the timer is Done; once it reaches 2 the bounce plays and it returns
    /// to 0.
    /// </summary>
    float stopAnimation = 0;

    /// <summary>
    /// Slots for one-shot colour tweens. toWarm, toCold, toRed and Finish reuse the same slots for
    /// different sprites (tween1 is imgFill1 in toWarm, the line in toRed and imgRound1 in Finish),
    /// so each slot holds the latest tween started in it.
    /// </summary>
    GoTween tween1;
    GoTween tween1a;
    GoTween tween2;
    GoTween tween2_1;
    GoTween tween2_2;
    GoTween tween3;
    GoTween tween3_1;
    GoTween tween3_2;
    GoTween tweenLine;
    GoTween tween1b;
    GoTween tween1c;
    GoTween tween1_1;
    GoTween tween1_2;
    GoTween tween1a_1;
    GoTween tween1a_2;

    /// <summary>
    /// Removes every stored one-shot tween from Go. Each colour method calls this first so an older
    /// tween cannot keep writing a colour that the new state has just set. The looping chains and
    /// tweenFlowStart are not touched here.
    /// </summary>
    void CancelAllTweens()
    {
        if(tween1 != null)
            Go.removeTween(tween1);
        if(tween1a != null)
            Go.removeTween(tween1a);
        if(tween2 != null)
            Go.removeTween(tween2);
        if(tween2_1 != null)
            Go.removeTween(tween2_1);
        if(tween2_2 != null)
            Go.removeTween(tween2_2);
        if(tween3 != null)
            Go.removeTween(tween3);
        if(tween3_1 != null)
            Go.removeTween(tween3_1);
        if(tween3_2 != null)
            Go.removeTween(tween3_2);
        if (tweenLine != null)
            Go.removeTween(tweenLine);
        if (tween1b != null)
            Go.removeTween(tween1b);
        if (tween1c != null)
            Go.removeTween(tween1c);
        
        if (tween1_1 != null)
            Go.removeTween(tween1_1);
        if (tween1_2 != null)
            Go.removeTween(tween1_2);
        if (tween1a_1 != null)
            Go.removeTween(tween1a_1);
        if (tween1a_2 != null)
            Go.removeTween(tween1a_2);
    }

    /// <summary>
    /// Runs on each activation of the screen. The timer has to be fetched before Activate, since
    /// Activate reads its name, state and completion.
    /// </summary>
    void OnEnable()
    {
        TimerEngine app = TimerEngine.Instance;
        timer = app.timers[app.currentTimerIndex];
        // Passing true applies the state colours at once, without fades.
        Activate(true);

        if (tweenChainR1 != null)
            tweenChainR1.play();
        if (tweenChainR2 != null)
            tweenChainR2.play();

        if (tweenChain != null)
            tweenChain.play();
        // newObjectScale stays 0 until Start has run. On the first enable, which comes before
        // Start, this is skipped and Start plays the same pop-in; on later enables it runs here.
        // The container's y scale is flattened to 0 and then tweened back to the full scale over
        // 0.75 s.
        if (this.newObjectScale != 0)
        {
            objectContainer.localScale = new Vector3(this.newObjectScale, 0, this.newObjectScale);
            GoTween tweenObjects = new GoTween(objectContainer,
                                     0.75f,
                                     new GoTweenConfig().scale(this.newObjectScale),
                                     null);
            tweenObjects.autoRemoveOnComplete = true;
            Go.addTween(tweenObjects);
        }

        // Of the two reset buttons, only btnReset1 is shown on this screen; both share ResetAction
        // and are recoloured together.
        btnReset.gameObject.SetActive(false);
        btnReset1.gameObject.SetActive(true);

        // Sets the close button's sprite names and then calls UpdateSpriteIds so the button
        // applies them.
        btnClose.buttonDownSprite = "btn_closeA";
        btnClose.buttonUpSprite = "btn_close";
        btnClose.buttonPressedSprite = "btn_closeA";
        btnClose.UpdateSpriteIds();

    }

    /// <summary>
    /// Pauses the loops so OnEnable can resume them where they stopped, and cancels the one-shot
    /// colour tweens; Activate sets all colours again on the next enable.
    /// </summary>
    void OnDisable()
    {
        if (tweenChainR1 != null)
            tweenChainR1.pause();
        if (tweenChainR2 != null)
            tweenChainR2.pause();

        if (tweenChain != null)
            tweenChain.pause();
        CancelAllTweens();

    }

    /// <summary>
    /// While the timer is Playing, reset does not reset; it plays a bounce on the play/stop button
    /// instead. In any other state it stops and resets the timer and switches to the time editor
    /// view.
    /// </summary>
    void ResetAction()
    {
        if (timer.state == TimerState.Playing)
        {
            if (tweenFlowStart != null)
            {
                tweenFlowStart.destroy();
                tweenFlowStart = null;
            }
            // The scale goes back to 1 first, so a bounce that was destroyed halfway does not
            // leave the button at a partial size. Flow timing: shrink to 0.9 over 0–0.1 s, grow to
            // 1.2 over 0.15–0.45 s, settle to 1 over 0.5–0.7 s.
            btnPlayStop.transform.localScale = new Vector3(1, 1, 1);
            tweenFlowStart = new GoTweenFlow(new GoTweenCollectionConfig())
                .insert(0, new GoTween(btnPlayStop.transform, 0.1f, new GoTweenConfig().scale(new Vector3(0.9f, 0.9f, 0.9f))))
                .insert(0.15f, new GoTween(btnPlayStop.transform, 0.3f, new GoTweenConfig().scale(new Vector3(1.2f, 1.2f, 1.2f))))
                .insert(0.5f, new GoTween(btnPlayStop.transform, 0.2f, new GoTweenConfig().scale(new Vector3(1, 1, 1))));


            tweenFlowStart.autoRemoveOnComplete = true;
            tweenFlowStart.play();

        }
        else
        {
            timer.Stop();
            timer.Reset();

            TimerEngine.Instance.ActivateView(TimerView.TimeEditor);
        }
    }
    /// <summary>
    /// Runs once: it wires the button handlers, places the layout from the screen aspect ratio, and
    /// starts the looping animations.
    /// </summary>
    void Start()
    {
        btnClose.ButtonPressedEvent += delegate(ControlButton a)
        {
            // Timers whose index is below kBaseTimersCount go back to the start view; any higher
            // index goes back to the multi-timer view.
            if (TimerEngine.Instance.currentTimerIndex < TimerEngine.kBaseTimersCount)
            {
                TimerEngine.Instance.ActivateView(TimerView.StartView);
            }
            else
                TimerEngine.Instance.ActivateView(TimerView.MultiTimer);
        };
        // Toggles the timer. Playing becomes stopped and recoloured by toWarm; Paused or Reseted
        // starts playing and is recoloured by toCold; Done is stopped, reset and passed to
        // Activate(false), which reads the new state and fades to its colours. Any other state
        // does nothing.
        btnPlayStop.ButtonPressedEvent += delegate(ControlButton a)
        {
            if (timer.state == TimerState.Playing)
            {
                
                timer.Stop();
                toWarm(false);
            }
            else if (timer.state == TimerState.Paused || timer.state == TimerState.Reseted)
            {
                timer.Play();
                toCold(false);
            }
            else if (timer.state == TimerState.Done)
            {
                timer.Stop();
                timer.Reset();
                Activate(false);
            }
        };

        btnReset.ButtonPressedEvent += delegate(ControlButton a)
        {
            ResetAction();
        };

        btnReset1.ButtonPressedEvent += delegate(ControlButton a)
        {
            ResetAction();
        };

        
        // With an orthographic camera this is half the visible height in world units, so the top
        // edge is at y = camheight.
        float camheight = Camera.main.orthographicSize;
        float ratio = (float)Screen.width / (float)Screen.height;

        float titleHeight = 18;

        // Puts the 18-unit title bar flush with the top edge; for example, an orthographic size of
        // 100 gives titleY = 100 - 9 = 91.
        float titleY = camheight - titleHeight / 2;

        title.position = new Vector3(0, titleY, -1);

        // Each layout value below is produced by TimerEngine.LinearY from the width/height ratio
        // and two reference pairs, one at ratio 0.75 and one at 0.5625.
        float objectY = TimerEngine.LinearY(ratio, 
            0.75f, 14.8f, 
            0.5625f, 26f);

        objectContainer.position = new Vector3(0, objectY, 0);

        // Also kept in a field, because OnEnable uses it for the pop-in on every later enable.
        newObjectScale = TimerEngine.LinearY(ratio,
            0.75f, 0.9f,
            0.5625f, 1.2f);
        objectContainer.localScale = new Vector3(newObjectScale, newObjectScale, newObjectScale);

        float displayY = TimerEngine.LinearY(ratio,
            0.75f, -46.1f,
            0.5625f, -60.7f);

        timerDisplay.transform.position = new Vector3(0, displayY, 0);

        float displayScale = TimerEngine.LinearY(ratio,
            0.75f, 1.2f,
            0.5625f, 1.5f);
        timerDisplay.transform.localScale = new Vector3(displayScale, displayScale, displayScale);

        float lineY = TimerEngine.LinearY(ratio,
            0.75f, -55.5f,
            0.5625f, -74.9f);

        line.position = new Vector3(0, lineY , -1);

        float buttonY = TimerEngine.LinearY(ratio,
            0.75f, -65.4f,
            0.5625f, -88.6f);

        btnReset.transform.position = new Vector3(0, buttonY, -1);

        //Donut Animation
        imgRound1_1.transform.localScale = new Vector3(1, 0.1f, 1);
        imgRound1_2.transform.localScale = new Vector3(1, 0.1f, 1);

        // setIterations(-1) loops without end. One cycle takes 5 s: imgRound1_2 grows over 1.5 s
        // and shrinks over 1 s, then imgRound1_1 does the same, and the chain restarts from the
        // beginning.
        tweenChainR1 = new GoTweenChain(new GoTweenCollectionConfig().setIterations(-1, GoLoopType.RestartFromBeginning))
            .append(new GoTween(imgRound1_2.transform, 1.5f, new GoTweenConfig().scale(new Vector3(1, 1, 1))))
            .append(new GoTween(imgRound1_2.transform, 1f, new GoTweenConfig().scale(new Vector3(1, 0.1f, 1))))
            .append(new GoTween(imgRound1_1.transform, 1.5f, new GoTweenConfig().scale(new Vector3(1, 1, 1))))
            .append(new GoTween(imgRound1_1.transform, 1f, new GoTweenConfig().scale(new Vector3(1, 0.1f, 1))));
                          
                                  
        tweenChainR1.play();

        imgRound2_1.transform.localScale = new Vector3(1, 0.1f, 1);
        imgRound2_2.transform.localScale = new Vector3(1, 0.1f, 1);

        // The same 5 s cycle for the second group, but imgRound2_1 is pulsed before imgRound2_2.
        tweenChainR2 = new GoTweenChain(new GoTweenCollectionConfig().setIterations(-1, GoLoopType.RestartFromBeginning)
            )
            .append(new GoTween(imgRound2_1.transform, 1.5f, new GoTweenConfig().scale(new Vector3(1, 1, 1))))
            .append(new GoTween(imgRound2_1.transform, 1f, new GoTweenConfig().scale(new Vector3(1, 0.1f, 1))))
            .append(new GoTween(imgRound2_2.transform, 1.5f, new GoTweenConfig().scale(new Vector3(1, 1, 1))))
            .append(new GoTween(imgRound2_2.transform, 1f, new GoTweenConfig().scale(new Vector3(1, 0.1f, 1))));

        tweenChainR2.play();

        //Line animation
        imgFillLine1.transform.localScale = new Vector3(0.4f, 0.98f, 1);

        // Five steps that total 3 s, which alternately widen imgFillLine1 and imgFillLine at a
        // fixed 0.98 height. PingPong plays them forward and then in reverse, without end.
        tweenChain = new GoTweenChain(
            new GoTweenCollectionConfig()
            .setIterations(-1, GoLoopType.PingPong))
            .append(new GoTween(imgFillLine1.transform, 0.5f, new GoTweenConfig().scale(new Vector3(0.4f, 0.98f, 1))))
            .append(new GoTween(imgFillLine.transform, 0.5f, new GoTweenConfig().scale(new Vector3(0.9f, 0.98f, 1))))
            .append(new GoTween(imgFillLine1.transform, 0.5f, new GoTweenConfig().scale(new Vector3(0.6f, 0.98f, 1))))
            .append(new GoTween(imgFillLine.transform, 0.5f, new GoTweenConfig().scale(new Vector3(1.1f, 0.98f, 1))))
            .append(new GoTween(imgFillLine1.transform, 1f, new GoTweenConfig().scale(new Vector3(0.5f, 0.98f, 1))));
                       

        tweenChain.play();

        // Same pop-in as in OnEnable; on the first activation this is the copy that runs, since
        // OnEnable came before newObjectScale was set.
        if (this.newObjectScale != 0)
        {
            objectContainer.localScale = new Vector3(this.newObjectScale, 0, this.newObjectScale);
            GoTween tweenObjects = new GoTween(objectContainer,
                                     0.75f,
                                     new GoTweenConfig().scale(this.newObjectScale),
                                     null);
            tweenObjects.autoRemoveOnComplete = true;
            Go.addTween(tweenObjects);
        }
    }

    /// <summary>
    /// Applied when the timer is not running: the play/stop button shows the play sprites, the
    /// reset buttons show full alpha, and the sprites take one colour while the fill lines go fully
    /// transparent. With instant false, each change runs as a 0.5 s tween, and the fill lines fade
    /// over 0.3 s and 0.2 s.
    /// </summary>
    public void toWarm(bool instant)
    {
        CancelAllTweens();

        btnPlayStop.buttonDownSprite = "btn_playA";
        btnPlayStop.buttonUpSprite = "btn_play";
        btnPlayStop.buttonPressedSprite = "btn_playA";
        btnPlayStop.UpdateSpriteIds();

        btnReset.buttonDownSprite = "btn_reset_warmA";
        btnReset.buttonUpSprite = "btn_reset_warm";
        btnReset.buttonPressedSprite = "btn_reset_warmA";
        btnReset.UpdateSpriteIds();

        btnReset1.buttonDownSprite = "btn_reset_warmA";
        btnReset1.buttonUpSprite = "btn_reset_warm";
        btnReset1.buttonPressedSprite = "btn_reset_warmA";
        btnReset1.UpdateSpriteIds();

        // The sprite is checked for null before its alpha is set, so a reset button without a
        // sprite is skipped instead of throwing.
        if (btnReset.sprite != null)
            btnReset.sprite.color = new Color(1f, 1f, 1f, 1f);

        if (btnReset1.sprite != null)
            btnReset1.sprite.color = new Color(1f, 1f, 1f, 1f);

        if (instant)
        {
            Color col = new Color(1f, 0xfa / 255f, 0xD6 / 255f, 1f);

            imgFill1.color = col;
            imgFill2.color = col;

            imgRound1.color = col;
            imgRound1_1.color = col;
            imgRound1_2.color = col;

            imgRound2.color = col;
            imgRound2_1.color = col;
            imgRound2_2.color = col;

            line.GetComponent<tk2dSprite>().color = col;

            // Same colour with alpha 0, which hides the fill line sprites.
            col = new Color(1f, 0xfa / 255f, 0xD6 / 255f, 0f);

            imgFillLine.color = col;
            imgFillLine1.color = col;

            timerDisplay.ColorDisplay(new Color(1f, 0xfa / 255f, 0xE2 / 255f, 1f));
        }
        else
        {
            Color col = new Color(1f, 0xfa / 255f, 0xD6 / 255f, 1f);

            // Each tween is stored in its slot before being added to Go, so CancelAllTweens can
            // remove it if the state changes before the 0.5 s finish; autoRemoveOnComplete drops
            // it from Go once it completes.
            tween1 = null;
            tween1 = new GoTween(imgFill1,
                                     0.5f,
                                     new GoTweenConfig().colorProp("color", col),
                                     null);
            tween1.autoRemoveOnComplete = true;
            Go.addTween(tween1);

            tween1a = null;
            tween1a = new GoTween(imgFill2,
                                     0.5f,
                                     new GoTweenConfig().colorProp("color", col),
                                     null);
            tween1a.autoRemoveOnComplete = true;
            Go.addTween(tween1a);

            tween2 = null;
            tween2 = new GoTween(imgRound1,
                                     0.5f,
                                     new GoTweenConfig().colorProp("color", col),
                                     null);
            tween2.autoRemoveOnComplete = true;
            Go.addTween(tween2);

            tween2_1 = null;
            tween2_1 = new GoTween(imgRound1_1,
                                     0.5f,
                                     new GoTweenConfig().colorProp("color", col),
                                     null);
            tween2_1.autoRemoveOnComplete = true;
            Go.addTween(tween2_1);

            tween2_2 = null;
            tween2_2 = new GoTween(imgRound1_2,
                                     0.5f,
                                     new GoTweenConfig().colorProp("color", col),
                                     null);
            tween2_2.autoRemoveOnComplete = true;
            Go.addTween(tween2_2);

            tween3 = null;
            tween3 = new GoTween(imgRound2,
                                     0.5f,
                                     new GoTweenConfig().colorProp("color", col),
                                     null);
            tween3.autoRemoveOnComplete = true;
            Go.addTween(tween3);

            tween3_1 = null;
            tween3_1 = new GoTween(imgRound2_1,
                                     0.5f,
                                     new GoTweenConfig().colorProp("color", col),
                                     null);
            tween3_1.autoRemoveOnComplete = true;
            Go.addTween(tween3_1);

            tween3_2 = null;
            tween3_2 = new GoTween(imgRound2_2,
                                     0.5f,
                                     new GoTweenConfig().colorProp("color", col),
                                     null);
            tween3_2.autoRemoveOnComplete = true;
            Go.addTween(tween3_2);

            tweenLine = null;
            tweenLine = new GoTween(line.GetComponent<tk2dSprite>(),
                                     0.5f,
                                     new GoTweenConfig().colorProp("color", col),
                                     null);
            tweenLine.autoRemoveOnComplete = true;
            Go.addTween(tweenLine);

            // The fill lines fade to transparent and do not switch colour.
            col = new Color(1f, 0xfa / 255f, 0xD6 / 255f, 0f);
            tween1b = null;
            tween1b = new GoTween(imgFillLine,
                                     0.3f,
                                     new GoTweenConfig().colorProp("color", col),
                                     null);
            tween1b.autoRemoveOnComplete = true;
            Go.addTween(tween1b);

            tween1c = null;
            tween1c = new GoTween(imgFillLine1,
                                     0.2f,
                                     new GoTweenConfig().colorProp("color", col),
                                     null);
            tween1c.autoRemoveOnComplete = true;
            Go.addTween(tween1c);



            // The second argument gives the display its own 0.5 s transition, matching the sprite
            // tweens.
            timerDisplay.ColorDisplay(new Color(1f, 0xfa / 255f, 0xE2 / 255f, 1f), 0.5f);

        }
    }

    /// <summary>
    /// Applied while the timer is playing, and also as the base for Done: the play/stop button
    /// shows the stop sprites, the reset buttons drop to 0.3 alpha, and every sprite, fill lines
    /// included, becomes one fully opaque colour.
    /// </summary>
    public void toCold(bool instant)
    {

        CancelAllTweens();

        btnPlayStop.buttonDownSprite = "btn_stopA";
        btnPlayStop.buttonUpSprite = "btn_stop";
        btnPlayStop.buttonPressedSprite = "btn_stopA";
        btnPlayStop.UpdateSpriteIds();

        btnReset.buttonDownSprite = "btn_reset_warmA";
        // Only the up sprite changes to the cold image; the down and pressed sprites stay the same
        // as in toWarm.
        btnReset.buttonUpSprite = "btn_reset_cold";
        btnReset.buttonPressedSprite = "btn_reset_warmA";
        btnReset.UpdateSpriteIds();

        btnReset1.buttonDownSprite = "btn_reset_warmA";
        btnReset1.buttonUpSprite = "btn_reset_cold";
        btnReset1.buttonPressedSprite = "btn_reset_warmA";
        btnReset1.UpdateSpriteIds();

        if (btnReset.sprite != null)
            btnReset.sprite.color = new Color(1f, 1f, 1f, 0.3f);

        if (btnReset1.sprite != null)
            btnReset1.sprite.color = new Color(1f, 1f, 1f, 0.3f);

        // With instant true the colours are written at once; otherwise each one runs as a 0.5 s
        // tween stored in its slot for CancelAllTweens.
        if(instant)
        {
            Color col = new Color(0x2F / 255f, 0xff / 255f, 0xfe / 255f, 1f);

            imgFill1.color = col;
            imgFill2.color = col;

            imgFillLine.color = col;
            imgFillLine1.color = col;

            imgRound1.color = col;
            imgRound1_1.color = col;
            imgRound1_2.color = col;
            imgRound2.color = col;
            imgRound2_1.color = col;
            imgRound2_2.color = col;

            line.GetComponent<tk2dSprite>().color = col;
            timerDisplay.ColorDisplay(new Color(0xb4 / 255f, 0xfa / 255f, 0xff / 255f, 1f));
        }
        else
        {
            Color col = new Color(0x2F / 255f, 0xff / 255f, 0xfe / 255f, 1f);

            tween1 = null;
            tween1 = new GoTween(imgFill1,
                                     0.5f,
                                     new GoTweenConfig().colorProp("color", col),
                                     null);
            tween1.autoRemoveOnComplete = true;
            Go.addTween(tween1);

            tween1a = null;
            tween1a = new GoTween(imgFill2,
                                     0.5f,
                                     new GoTweenConfig().colorProp("color", col),
                                     null);
            tween1a.autoRemoveOnComplete = true;
            Go.addTween(tween1a);

            tween1b = null;
            tween1b = new GoTween(imgFillLine,
                                     0.5f,
                                     new GoTweenConfig().colorProp("color", col),
                                     null);
            tween1b.autoRemoveOnComplete = true;
            Go.addTween(tween1b);

            tween1c = null;
            tween1c = new GoTween(imgFillLine1,
                                     0.5f,
                                     new GoTweenConfig().colorProp("color", col),
                                     null);
            tween1c.autoRemoveOnComplete = true;
            Go.addTween(tween1c);

            tween2 = null;
            tween2 = new GoTween(imgRound1,
                                     0.5f,
                                     new GoTweenConfig().colorProp("color", col),
                                     null);
            tween2.autoRemoveOnComplete = true;
            Go.addTween(tween2);

            tween2_1 = null;
            tween2_1 = new GoTween(imgRound1_1,
                                     0.5f,
                                     new GoTweenConfig().colorProp("color", col),
                                     null);
            tween2_1.autoRemoveOnComplete = true;
            Go.addTween(tween2_1);

            tween2_2 = null;
            tween2_2 = new GoTween(imgRound1_2,
                                     0.5f,
                                     new GoTweenConfig().colorProp("color", col),
                                     null);
            tween2_2.autoRemoveOnComplete = true;
            Go.addTween(tween2_2);

            tween3 = null;
            tween3 = new GoTween(imgRound2,
                                     0.5f,
                                     new GoTweenConfig().colorProp("color", col),
                                     null);
            tween3.autoRemoveOnComplete = true;
            Go.addTween(tween3);

            tween3_1 = null;
            tween3_1 = new GoTween(imgRound2_1,
                                     0.5f,
                                     new GoTweenConfig().colorProp("color", col),
                                     null);
            tween3_1.autoRemoveOnComplete = true;
            Go.addTween(tween3_1);

            tween3_2 = null;
            tween3_2 = new GoTween(imgRound2_2,
                                     0.5f,
                                     new GoTweenConfig().colorProp("color", col),
                                     null);
            tween3_2.autoRemoveOnComplete = true;
            Go.addTween(tween3_2);

            // The line tween's slot is overwritten directly; CancelAllTweens at the top has
            // already removed any tween that was stored there before.
            tweenLine = new GoTween(line.GetComponent<tk2dSprite>(),
                                     0.5f,
                                     new GoTweenConfig().colorProp("color", col),
                                     null);
            tweenLine.autoRemoveOnComplete = true;
            Go.addTween(tweenLine);

            timerDisplay.ColorDisplay(new Color(0xb4 / 255f, 0xfa / 255f, 0xff / 255f, 1f), 0.5f);
        }
    }

    /// <summary>
    /// Recolours only the divider line and the timer display, and sets the reset buttons' sprite
    /// names. The other sprites and the reset buttons' alpha keep whatever the earlier state method
    /// or Finish gave them.
    /// </summary>
    public void toRed(bool instant)
    {

        CancelAllTweens();

        btnReset.buttonDownSprite = "btn_reset_warmA";
        btnReset.buttonUpSprite = "btn_reset_cold";
        btnReset.buttonPressedSprite = "btn_reset_warmA";
        btnReset.UpdateSpriteIds();

        btnReset1.buttonDownSprite = "btn_reset_warmA";
        btnReset1.buttonUpSprite = "btn_reset_cold";
        btnReset1.buttonPressedSprite = "btn_reset_warmA";
        btnReset1.UpdateSpriteIds();

        // One colour is used for both the line and the display, so the two stay matched.
        Color col = new Color(1f, 0xa3 / 255f, 0xe3 / 255f, 1f);
        
        if (instant)
        {        
            line.GetComponent<tk2dSprite>().color = col;
            timerDisplay.ColorDisplay(col);
        }
        else
        {          
            tween1 = null;
            tween1 = new GoTween(line.GetComponent<tk2dSprite>(),
                                     0.5f,
                                     new GoTweenConfig().colorProp("color", col),
                                     null);
            tween1.autoRemoveOnComplete = true;
            Go.addTween(tween1);
            
            timerDisplay.ColorDisplay(col, 0.5f);
        }
    }

    /// <summary>
    /// Brings the whole screen in line with the timer's current state. It sets the title, refreshes
    /// the timer, display and mask, picks the base colours, and then either applies the finished
    /// look or clears the flags Update uses for the Done transition.
    /// </summary>
    public void Activate(bool instant)
    {

        // The timer name is trimmed against txtTitle with a width of 340 and a ".." suffix. The
        // same string goes to the shadow text, so the two labels always match.
        string titleString = Str.TrimText(timer.timerName,
                                    txtTitle,
                                    340f,
                                    "..");

        txtTitleShadow.text = titleString;
        txtTitle.text = titleString;
        // Refreshed before it is read, so the display, mask and state check below all use current
        // values.
        timer.UpdateTimer(true);

        timerDisplay.UpdateDisplay(timer);
        timerMask.UpdateMesh(timer.completion);
        // Playing and Done share the base colours from toCold; other states get toWarm.
        if (timer.state == TimerState.Playing || 
            timer.state == TimerState.Done)
            toCold(instant);
        else
            toWarm(instant);

        // Opening on a timer that is already Done: Finish runs here and finished is set, so Update
        // does not run it again. blinkingDone stops Update from blinking, and toRed runs last, so
        // its colour is the one the line and display end up with.
        if (timer.state == TimerState.Done)
        {
            Finish(instant);
            finished = true;

            timerDisplay.cancelBlinking = true;
            secondsPast = -1;
            blinkingDone = true;
            timerDisplay.ColorDisplay(new Color(1f, 0xbc / 255f, 0xbc / 255f, 1f));

            toRed(true);
        }
        else
        {
            // For any state other than Done, the flags are cleared so that Update can detect a
            // later move to Done, run Finish and blink again from the first step.
            finished = false;
            secondsPast = -1;
            blinkingDone = false;
            timerDisplay.cancelBlinking = false;
        }
    }

    /// <summary>
    /// Gives the Done look: the reset buttons go back to full alpha, and both round groups and the
    /// fill lines go fully transparent, either at once or over 0.3 s (0.2 s for imgFillLine1).
    /// imgFill1 and imgFill2 keep their colour.
    /// </summary>
    void Finish(bool instant)
    {
        CancelAllTweens();

        if (btnReset.sprite != null)
            btnReset.sprite.color = new Color(1f, 1f, 1f, 1f);

        if (btnReset1.sprite != null)
            btnReset1.sprite.color = new Color(1f, 1f, 1f, 1f);

        if (instant)
        {
            // Alpha 0 hides these sprites, so only the alpha of this colour shows.
            Color col = new Color(0x2F / 255f, 0xff / 255f, 0xfe / 255f, 0f);

            imgRound1.color = col;
            imgRound1_1.color = col;
            imgRound1_2.color = col;
            imgRound2.color = col;
            imgRound2_1.color = col;
            imgRound2_2.color = col;

            imgFillLine.color = col;
            imgFillLine1.color = col;
        }
        else 
        {
            Color col = new Color(0x2F / 255f, 0xff / 255f, 0xfe / 255f, 0f);
            // These reuse slots that the colour methods also use, such as tween1 and tween1a, for
            // different sprites, so one CancelAllTweens call still stops everything Finish
            // started.
            tween1 = null;
            tween1 = new GoTween(imgRound1,
                                     0.3f,
                                     new GoTweenConfig().colorProp("color", col),
                                     null);
            tween1.autoRemoveOnComplete = true;
            Go.addTween(tween1);

            tween1_1 = null;
            tween1_1 = new GoTween(imgRound1_1,
                                     0.3f,
                                     new GoTweenConfig().colorProp("color", col),
                                     null);
            tween1_1.autoRemoveOnComplete = true;
            Go.addTween(tween1_1);

            tween1_2 = null;
            tween1_2 = new GoTween(imgRound1_2,
                                     0.3f,
                                     new GoTweenConfig().colorProp("color", col),
                                     null);
            tween1_2.autoRemoveOnComplete = true;
            Go.addTween(tween1_2);

            tween1a = null;
            tween1a = new GoTween(imgRound2,
                                     0.3f,
                                     new GoTweenConfig().colorProp("color", col),
                                     null);
            tween1a.autoRemoveOnComplete = true;
            Go.addTween(tween1a);

            tween1a_1 = null;
            tween1a_1 = new GoTween(imgRound2_1,
                                     0.3f,
                                     new GoTweenConfig().colorProp("color", col),
                                     null);
            tween1a_1.autoRemoveOnComplete = true;
            Go.addTween(tween1a_1);

            tween1a_2 = null;
            tween1a_2 = new GoTween(imgRound2_2,
                                     0.3f,
                                     new GoTweenConfig().colorProp("color", col),
                                     null);
            tween1a_2.autoRemoveOnComplete = true;
            Go.addTween(tween1a_2);

            tween1b = null;
            tween1b = new GoTween(imgFillLine,
                                     0.3f,
                                     new GoTweenConfig().colorProp("color", col),
                                     null);
            tween1b.autoRemoveOnComplete = true;
            Go.addTween(tween1b);

            tween1c = null;
            tween1c = new GoTween(imgFillLine1,
                                     0.2f,
                                     new GoTweenConfig().colorProp("color", col),
                                     null);
            tween1c.autoRemoveOnComplete = true;
            Go.addTween(tween1c);
        }
    }

    /// <summary>
    /// Uniform scale for objectContainer; 0 until Start computes it, and tested for non-zero in
    /// OnEnable and Start.
    /// </summary>
    private float newObjectScale = 0;

    /// <summary>
    /// Runs every frame while enabled. It pushes the timer's readout and completion to the display
    /// and mask, and, once the timer is Done, runs the one-time fade, the repeating button bounce
    /// and the display blinks.
    /// </summary>
    void Update()
    {
        timerDisplay.UpdateDisplay(timer);
        timerMask.UpdateMesh(timer.completion);
        // The first frame that sees Done without Finish applied fades the decorations out; the
        // flag keeps the fade from restarting on later frames.
        if (timer.state == TimerState.Done && !finished)
        {
            Finish(false);
            finished = true;
        }
        if (timer.state == TimerState.Done)
        {
            // Each time 2 s have gathered while Done, the play/stop button gets the same bounce as
            // in ResetAction, rebuilt from scale 1, and the count starts again.
            if (stopAnimation >= 2f)
            {
                if (tweenFlowStart != null)
                {
                    tweenFlowStart.destroy();
                    tweenFlowStart = null;
                }
                btnPlayStop.transform.localScale = new Vector3(1, 1, 1);
                tweenFlowStart = new GoTweenFlow(new GoTweenCollectionConfig())
                    .insert(0, new GoTween(btnPlayStop.transform, 0.1f, new GoTweenConfig().scale(new Vector3(0.9f, 0.9f, 0.9f))))
                    .insert(0.15f, new GoTween(btnPlayStop.transform, 0.3f, new GoTweenConfig().scale(new Vector3(1.2f, 1.2f, 1.2f))))
                    .insert(0.5f, new GoTween(btnPlayStop.transform, 0.2f, new GoTweenConfig().scale(new Vector3(1, 1, 1))));


                tweenFlowStart.autoRemoveOnComplete = true;
                tweenFlowStart.play();
                stopAnimation = 0;

            }
            else
            {
                stopAnimation += Time.deltaTime;

            }

            // Blinking runs until the seconds past completion reach TimerEngine.kTimerBlinkTime;
            // at that point toRed fades the line and display, and the frame returns early.
            if(!blinkingDone)
            {
                
                int secPast = (int)timer.displayPast.TotalSeconds;

                if(secPast >= TimerEngine.kTimerBlinkTime){
                    blinkingDone = true;
                    toRed(false);
                    return;
                }
                
                // The +2 offset together with the "> secondsPast + 2" test spaces the blinks three
                // seconds apart. Starting from -1: at 0 s past the value is 2 > 1, so a blink
                // starts; then at 3 s the value is 5 > 4; at 6 s it is 8 > 7 and 8 ≤ 8. Any later
                // value is over 8, so these three are the only ones, provided the blink time has
                // not been reached first.
                secPast += 2;
                if (secPast > secondsPast + 2 && secPast <= 8)
                {
                    Color colFrom = new Color(0xb4 / 255f, 0xff / 255f, 0xfe / 255f, 1f);
                    Color colTo = new Color(0xb4 / 255f, 0xff / 255f, 0xfe / 255f, 0.5f);
                    // Each blink goes between an opaque colour and the same colour at half alpha,
                    // with 1.6 as the duration argument.
                    timerDisplay.BlinkDisplay(colFrom, 
                                              colTo,
                                              1.6f);
                    // Stores the step that just blinked, so the next blink needs a value at least
                    // three greater.
                    secondsPast = secPast;
                }

            }
            
        }
    }
}
