/*
 * Animates the background graphics of the timer app (two copies of a ball prefab, one smoke prefab
 * and a scene transform called universe) as the app moves between views. ViewTransitionTo reads
 * the previous view from TimerEngine.Instance.currentView and works out a target offset and scale
 * for the new view from the screen's aspect ratio. It creates the balls on first use as children
 * of this object, then starts Go tweens for alpha, scale and position. In timer views and
 * MultiTimer it schedules createSmoke by name to run 0.2 s later. Update spins either the balls or
 * the universe every frame, depending on the current view.
 */
using UnityEngine;


public class GraphicsEngine : MonoBehaviour {
  #region Prefabs
  public Transform prefabSmoke;
  public Transform prefabBall;
  #endregion
  /// <summary>
  /// Instance is set each time this component is enabled, so if several copies are enabled the last
  /// one wins.
  /// </summary>
  void OnEnable () {
    Instance = this;
  }

  void Start()
  {
  }
  #region Singleton
  /// <summary>
  /// A singleton property so you don't have to call FindObjectOfType any time you need much faster access to the script and much lighter for the compiled code.
  /// Don't assume this will be filled out in awake, if you put access to Instance inside an awake of another script. It will not work if this script
  /// has not executed its awake yet.
  /// </summary>
  public static GraphicsEngine Instance { get; private set; }
  #endregion
  /// <summary>
  /// Called only through Invoke("createSmoke"), so renaming it breaks that string call. The first
  /// call instantiates the smoke and fades both sprites to alpha 1 over 1.5 s. Later calls act only
  /// if the smoke was hidden by a MultiTimer/About transition; they reactivate it and fade it in
  /// from 0. If the smoke is already active, nothing happens.
  /// </summary>
  void createSmoke()
  {
    if (smoke != null)
    {
      if (smoke.gameObject.activeSelf == false)
      {
        smoke.gameObject.SetActive(true);
        tk2dSprite img01 = smoke.GetComponent<Smoke>().img1;
        Color colClone = img01.color;
        // The alpha is zeroed on the sprite itself so the fade always starts from invisible; the
        // same Color, set back to alpha 1, then serves as the tween target.
        colClone.a = 0f;
        img01.color = colClone;
        colClone.a = 1f;
        Go.addTween(new GoTween(img01, 1.5f, new GoTweenConfig()
          .colorProp("color", colClone, false)) { autoRemoveOnComplete = true });
        tk2dSprite img02 = smoke.GetComponent<Smoke>().img2;
        Color colClone2 = img02.color;
        colClone2.a = 0f;
        img02.color = colClone2;
        colClone2.a = 1f;
        Go.addTween(new GoTween(img02, 1.5f, new GoTweenConfig()
          .colorProp("color", colClone2, false)) { autoRemoveOnComplete = true });
      }
    }
    else
    {
      Vector3 pos = Vector3.zero;
      pos.z = -0.5f;
      // The depth -0.5 keeps the smoke apart from the balls, which sit at -0.1 and -0.2.
      smoke = Instantiate(prefabSmoke, pos, Quaternion.identity) as Transform;
      smoke.parent = this.transform;
      tk2dSprite img01 = smoke.GetComponent<Smoke>().img1;
      Color colClone = img01.color;
      // Here the fade starts from whatever alpha the prefab sprite has; if that is already 1, the
      // tween shows no change.
      colClone.a = 1f;
      Go.addTween(new GoTween(img01, 1.5f, new GoTweenConfig()
        .colorProp("color", colClone, false)) { autoRemoveOnComplete = true });
      tk2dSprite img02 = smoke.GetComponent<Smoke>().img2;
      Color colClone2 = img02.color;
      colClone2.a = 1f;
      Go.addTween(new GoTween(img02, 1.5f, new GoTweenConfig()
        .colorProp("color", colClone2, false)) { autoRemoveOnComplete = true });
    }
  }

  #region rotationEffects

  /// <summary>
  /// Rotation speeds are in degrees per second because they are scaled by deltaTime. In
  /// MultiTimer/About the two balls turn in opposite directions at 5 and 4 deg/s. In the timer and
  /// editor views only the universe turns, at 0.8 deg/s. In any other view nothing rotates.
  /// </summary>
  void Update()
  {
    TimerEngine te = TimerEngine.Instance;

    if(te.currentView==TimerView.MultiTimer || te.currentView==TimerView.About)
    {
      ballImageInstance01.transform.Rotate(0, 0, -5f * Time.deltaTime);
      ballImageInstance02.transform.Rotate(0, 0, 4f * Time.deltaTime);
    }
    else if (te.currentView == TimerView.Countdown || 
      te.currentView == TimerView.KitchenTimer || 
      te.currentView == TimerView.SandTimer || 
      te.currentView == TimerView.Stopwatch || 
      te.currentView == TimerView.TimeEditor ||
      te.currentView == TimerView.AlarmEditor
      )
    {
      universe.transform.Rotate(0, 0, 0.8f * Time.deltaTime);
    }
  }
  #endregion
  #region tweens
  /// <summary>
  /// The first ball's running tweens are kept so a later transition can remove an unfinished tween
  /// on the same property before adding one that would fight it.
  /// </summary>
  GoTween tweenBall1Alpha;
  GoTween tweenBall1Scale;
  GoTween tweenBall1Pos;
  #endregion
  /// <summary>
  /// Rotated by Update in timer views, and reset to identity when moving to MultiTimer.
  /// </summary>
  public Transform universe;
  /// <summary>
  /// Null until the first ViewTransitionTo call (balls) or createSmoke call (smoke).
  /// </summary>
  Transform ballImageInstance01;
  Transform ballImageInstance02;
  Transform smoke;
  /// <summary>
  /// Must be called while currentView still holds the old view. It returns at once if the two are
  /// equal, and several branches choose between a glide and an instant jump based on the previous
  /// view.
  /// </summary>
  public void ViewTransitionTo(TimerView type)
  {
    TimerEngine te = TimerEngine.Instance;

    if(te.currentView == type)
    {
      return;
    }

    // Set to 0.75 only in the timer/editor branch below.
    float durationB01 = 0f;
    float curOffsetX = 0f;
    float curOffsetY = 0f;
    float curScale = 1f;

    //width to height ratio of the screen, used to interpolate between 3:4 and 9:16 layouts
    float screenRatio = (float)Screen.width / (float)Screen.height;


    //Do a transition
    //calc x and y offset
    if (type == TimerView.SandTimer)
    {
      //sand
      curOffsetX = 0f;
      // Each call pairs a value for a 3:4 screen (ratio 0.75) with one for 9:16 (0.5625). For the
      // sand view, the offset goes from 25.88 to 36 and the scale from 0.56 to 0.70.
      curOffsetY = TimerEngine.LinearY(screenRatio, 0.75f, 25.88233f, 0.5625f, 36f);
      curScale = TimerEngine.LinearY(screenRatio, 0.75f, 0.56f, 0.5625f, 0.70f);
    }
    else if (type == TimerView.KitchenTimer)
    {
      //kitchen
      curOffsetX = 0f;
      curOffsetY = TimerEngine.LinearY(screenRatio, 0.75f, 18.0834f, 0.5625f, 16.25406f);
      curScale = TimerEngine.LinearY(screenRatio, 0.75f, 0.9f, 0.5625f, 1.1f);
    }
    else if (type == TimerView.Countdown)
    {
      //cd
      curOffsetX = 0;
      curOffsetY = TimerEngine.LinearY(screenRatio, 0.75f, -12.51294f, 0.5625f, -14.438f);
      curScale = TimerEngine.LinearY(screenRatio, 0.75f, 0.75f, 0.5625f, 0.95f);
    }
    else if (type == TimerView.Stopwatch)
    {
      //sw
      curOffsetX = 0;
      curOffsetY = TimerEngine.LinearY(screenRatio, 0.75f, 41.24f, 0.5625f, 56.13f);
      curScale = TimerEngine.LinearY(screenRatio, 0.75f, 0.75f, 0.5625f, 0.90f);
    }
    else if (type == TimerView.TimeEditor || type == TimerView.AlarmEditor)
    {
      //edt
      curOffsetX = -22.7f;
      // Both ratios give the same values, so the editors always use offset y -92.97 and scale 0.5,
      // with a fixed x shift of -22.7.
      curOffsetY = TimerEngine.LinearY(screenRatio, 0.75f, -92.97f, 0.5625f, -92.97f);
      curScale = TimerEngine.LinearY(screenRatio, 0.75f, 0.5f, 0.5625f, 0.50f);
    }
    else
    {
      //for view0
      //for about
      curOffsetX = 0;
      // MultiTimer, About and any other view are centred at scale 1.5. The MultiTimer branch below
      // overrides this with its own scale of 3.
      curOffsetY = 0;
      curScale = 1.5f;
    }

    //only if either of the balls are null, we create a new instance
    if (ballImageInstance01 == null)
    {
      Vector3 pos = Vector3.zero;
      // Each ball gets its own depth. Later code that resets the positions reuses these same z
      // values.
      pos.z = -0.1f;
      ballImageInstance01 = Instantiate(prefabBall, pos, Quaternion.identity) as Transform;
      ballImageInstance01.parent = this.transform;
    }

    if (ballImageInstance02 == null)
    {
      Vector3 pos = Vector3.zero;
      pos.z = -0.2f;
      ballImageInstance02 = Instantiate(prefabBall, pos, Quaternion.identity) as Transform;
      ballImageInstance02.parent = this.transform;
    }

    // Every view handled below is listed here. On entering any of them, the first ball is shown
    // and any earlier fade is cancelled; if its alpha is not exactly 1, it is faded back to 1 over
    // 0.75 s.
    if (type == TimerView.MultiTimer ||
        type == TimerView.About ||
      type == TimerView.SandTimer ||
        type == TimerView.KitchenTimer ||
        type == TimerView.Countdown ||
        type == TimerView.Stopwatch ||
        type == TimerView.TimeEditor ||
        type == TimerView.AlarmEditor
        )
    {
      if (ballImageInstance01.gameObject.activeSelf == false)
      {
        ballImageInstance01.gameObject.SetActive(true);
      }
      if (tweenBall1Alpha != null)
      {
        Go.removeTween(tweenBall1Alpha);
      }
      var tk2dsprite = ballImageInstance01.GetComponent<tk2dSprite>();
      if (tk2dsprite.color.a != 1f)
      {
        Color colClone = tk2dsprite.color;
        colClone.a = 1f;
        tweenBall1Alpha = new GoTween(
          tk2dsprite,
          0.75f,
          new GoTweenConfig().colorProp("color", colClone, false)
        );
        tweenBall1Alpha.autoRemoveOnComplete = true;
        Go.addTween(tweenBall1Alpha);
      }
    }

    if (type == TimerView.MultiTimer || type == TimerView.About)
    {
      // Hiding the smoke lets the next createSmoke call reactivate it and fade it in again.
      if (smoke != null)
      {
        smoke.gameObject.SetActive(false);
      }

      // Coming from MultiTimer or a timer view, the first ball glides back to the centre. From
      // About, AlarmEditor or the very first call, it jumps there instantly.
      if (te.currentView == TimerView.MultiTimer
        || te.currentView == TimerView.Countdown
        || te.currentView == TimerView.KitchenTimer
        || te.currentView == TimerView.SandTimer
        || te.currentView == TimerView.Stopwatch
        || te.currentView == TimerView.TimeEditor
        )
      {
        if (te.currentView == TimerView.MultiTimer)
        {
          // This matches the scale 3 that the MultiTimer transition tweens the ball to, so the
          // glide starts from there.
          ballImageInstance01.localScale = new Vector3(3f, 3f, 3f);
        }
        Go.addTween(new GoTween(ballImageInstance01, 0.75f, new GoTweenConfig()
          .localPosition(new Vector3(0f, 0f, -0.1f), false)) { autoRemoveOnComplete = true });
        Go.addTween(new GoTween(ballImageInstance01, 0.75f, new GoTweenConfig()
            .scale(new Vector3(curScale, curScale, curScale), false)) { autoRemoveOnComplete = true });
        // The second ball reappears at scale 1.3 and fades from 0 to 0.4 alpha over 1.5 s.
        var tk2dsprite = ballImageInstance02.GetComponent<tk2dSprite>();
        Color colClone = tk2dsprite.color;
        colClone.a = 0f;
        tk2dsprite.color = colClone;
        colClone.a = 0.4f;
        ballImageInstance02.gameObject.SetActive(true);
        ballImageInstance02.localScale = new Vector3(1.3f, 1.3f, 1.3f);
        Go.addTween(new GoTween(tk2dsprite, 1.5f, new GoTweenConfig()
          .colorProp("color", colClone, false)) { autoRemoveOnComplete = true });
      }
      else
      {
        ballImageInstance01.position = new Vector3(0f, 0f, -0.1f);
        ballImageInstance01.localScale = new Vector3(curScale, curScale, curScale);
        ballImageInstance01.gameObject.SetActive(true);
        ballImageInstance02.position = new Vector3(0f, 0f, -0.2f);
        ballImageInstance02.localScale = new Vector3(1.3f, 1.3f, 1.3f);
        ballImageInstance02.gameObject.SetActive(true);
        var tk2dsprite2 = ballImageInstance02.GetComponent<tk2dSprite>();
        Color colClone2 = tk2dsprite2.color;
        colClone2.a = 0.4f;
        tk2dsprite2.color = colClone2;
      }
    }

    // In timer and editor views, the smoke appears after 0.2 s, the second ball is hidden, and the
    // first ball moves to the offset and scale computed above.
    if (type == TimerView.SandTimer || 
        type == TimerView.KitchenTimer || 
        type == TimerView.Countdown || 
        type == TimerView.Stopwatch ||
        type == TimerView.TimeEditor ||
        type == TimerView.AlarmEditor
        )
    {

      //small delay for the bounce effect
      Invoke("createSmoke", 0.2f);

      if (ballImageInstance02 != null)
      {
        ballImageInstance02.gameObject.SetActive(false);
      }

      // Coming from MultiTimer, the ball is first snapped to the centre at scale 2, so it grows
      // from there instead of from its faded MultiTimer state.
      if (te.currentView == TimerView.MultiTimer)
      {
        ballImageInstance01.position = new Vector3(0f, 0f, -0.1f);
        ballImageInstance01.localScale = new Vector3(2f, 2f, 2f);
      }

      ballImageInstance01.gameObject.SetActive(true);

      // Clears any spin that Update added in MultiTimer/About before the ball is placed.
      ballImageInstance01.localRotation = Quaternion.identity;

      durationB01 = 0.75f;

      // Only one scale tween may drive the ball at a time, so an unfinished one is removed first.
      if (tweenBall1Scale != null)
      {
        Go.removeTween(tweenBall1Scale);
      }
      tweenBall1Scale = new GoTween(
        ballImageInstance01,
        durationB01,
        new GoTweenConfig()
          .scale(curScale, false)
      );
      tweenBall1Scale.autoRemoveOnComplete = true;
      Go.addTween(tweenBall1Scale);
      if (tweenBall1Pos != null)
      {
        Go.removeTween(tweenBall1Pos);
      }
      tweenBall1Pos = new GoTween(
        ballImageInstance01,
        durationB01,
        new GoTweenConfig()
          .localPosition(new Vector3(curOffsetX, curOffsetY, -0.1f), false)
      );
      tweenBall1Pos.autoRemoveOnComplete = true;
      Go.addTween(tweenBall1Pos);
      ballImageInstance01.gameObject.SetActive(true);
    }

    // In MultiTimer the first ball grows to scale 3 at the centre while fading out, the second
    // ball is hidden, and the universe's spin is reset.
    if (type == TimerView.MultiTimer)
    {
      //small delay for the bounce effect
      Invoke("createSmoke", 0.2f);

      // The block at 190 has just shown the ball, so this branch normally runs.
      if (ballImageInstance01 != null &&
        ballImageInstance01.gameObject.activeSelf == true)
      {
        if (tweenBall1Scale != null)
        {
          Go.removeTween(tweenBall1Scale);
        }
        tweenBall1Scale = new GoTween(
          ballImageInstance01,
          0.7f,
          new GoTweenConfig()
            .scale(3f, false)
        );
        tweenBall1Scale.autoRemoveOnComplete = true;
        Go.addTween(tweenBall1Scale);
        if (tweenBall1Pos != null)
        {
          Go.removeTween(tweenBall1Pos);
        }
        tweenBall1Pos = new GoTween(
          ballImageInstance01,
          0.7f,
          new GoTweenConfig()
            .localPosition(new Vector3(0f, 0f, -0.1f), false)
        );
        tweenBall1Pos.autoRemoveOnComplete = true;
        Go.addTween(tweenBall1Pos);
        // This removes the fade-in that the block at 194 may have started, so only the fade-out
        // stays.
        if (tweenBall1Alpha != null)
        {
          Go.removeTween(tweenBall1Alpha);
        }
        var tk2dsprite = ballImageInstance01.GetComponent<tk2dSprite>();
        Color colClone = tk2dsprite.color;
        colClone.a = 0f;
        // The fade target has alpha 0. On completion the ball is deactivated, and the next
        // transition shows it again.
        tweenBall1Alpha = new GoTween(
          tk2dsprite,
          0.75f,
          new GoTweenConfig()
            .colorProp("color", colClone, false)
            .onComplete(t =>
            {
              ballImageInstance01.gameObject.SetActive(false);
            })
        );
        tweenBall1Alpha.autoRemoveOnComplete = true;
        Go.addTween(tweenBall1Alpha);
      }

      if (ballImageInstance02 != null &&
        ballImageInstance02.gameObject.activeSelf == true)
      {
        ballImageInstance02.gameObject.SetActive(false);
      }

      // Undoes the rotation Update built up in the timer views.
      universe.localRotation = Quaternion.identity;
    }
  }
}
