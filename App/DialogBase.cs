/*
 * Runs a modal dialog's lifecycle on top of UIManager's layer stack. OpenDialog can first move the
 * hierarchy to a forced layer and hand a matching camera to its controls. It then pushes the
 * dialog as the top layer, gives it the next z slot and either animates in or calls
 * OpenDialogDidFinish directly. CloseDialog does the reverse: it frees the z slot, pops the layer
 * and raises DialogWillCloseEvent. It then slides out and destroys after a real-time delay, or
 * destroys at once. DialogDidCloseEvent always fires just before the GameObject is destroyed, and
 * Escape closes the dialog only while it is the top layer.
 */
using UnityEngine;
using System.Collections;

public class DialogBase : MonoBehaviour
{   
    protected const int kInitialZOrder = -20;
    protected const int kZOrderStep = 10;

    public Hashtable dialogParams = new Hashtable();
    public Transform dialog;
    public LayerSolidColor layerFadeBackground;
    public bool hideLayerFadeBackground = false;

    public delegate void DialogHandlerDelegate(DialogBase dlg);
    public event DialogHandlerDelegate DialogWillCloseEvent;
    public event DialogHandlerDelegate DialogDidAnimateCloseEvent;
    public event DialogHandlerDelegate DialogDidCloseEvent;

    /// <summary>
    /// Shared by every dialog, and 0 means none has been placed yet. With two dialogs open, the
    /// first sits at z -20 and the second at -30. Closing the second adds 10 back, so the counter
    /// returns to -20.
    /// </summary>
    protected static int zCurrentOrder = 0;

    /// <summary>
    /// The values combine bitwise, so All equals OnOpen | OnClose, and each phase is tested with an
    /// AND against its own bit.
    /// </summary>
    [System.Flags]
    public enum AnimationFlags
    {
        None    = 0,
        OnOpen  = 1,
        OnClose = 2,
        All     = 3
    }

    public AnimationFlags animations = AnimationFlags.All;
    public float smallScreenScale = 1.3f;

    /// <summary>
    /// When non-empty, OpenDialog moves the whole hierarchy to this named layer before it searches
    /// for a camera, so the lookup matches the forced layer.
    /// </summary>
    public static string forceDialogLayer = string.Empty;

    public virtual void OpenDialog()
    {
        if (forceDialogLayer != string.Empty) 
        {
            SetLayerRecursively(gameObject, LayerMask.NameToLayer(forceDialogLayer));
        }

        // The first camera whose culling mask contains the dialog's layer bit is given to every
        // ControlBase below, inactive ones included. If no camera matches, the controls keep their
        // current camera.
        int layerMask = 1 << gameObject.layer;
        if (transform.camera == null)
        {
            Camera[] cameras = (Camera[])FindObjectsOfType(typeof(Camera));
            foreach (Camera cam in cameras)
            {
                if ((cam.cullingMask & layerMask) == layerMask)
                {
                    ControlBase[] controls = gameObject.GetComponentsInChildren<ControlBase>(true);
                    foreach (ControlBase c in controls)
                    {
                        c.viewCamera = cam;
                    }
                    break;
                }
            }
        }

        dialog.localScale = new Vector3(1, 1, 1);
        // Pushing makes this dialog the top layer, so UIManager enables only the controls under
        // it.
        UIManager.PushLayer(transform);

        // The first dialog opened while the counter is 0 starts at kInitialZOrder; later ones step
        // further negative by kZOrderStep.
        if (zCurrentOrder == 0)
        {
            zCurrentOrder = kInitialZOrder;
        }
        else
        {
            zCurrentOrder -= kZOrderStep;
        }

        Vector3 pos = transform.localPosition;
        pos.z = zCurrentOrder;
        transform.localPosition = pos;

        // This only hides the backdrop; the fade tweens below also skip it when the flag is set.
        if (hideLayerFadeBackground && layerFadeBackground != null)
        {
            layerFadeBackground.gameObject.SetActive(false);
        }

        if ((animations & AnimationFlags.OnOpen) == AnimationFlags.OnOpen)
        {
            AnimateOpenDialog();
        }
        else
        {
            OpenDialogDidFinish();
        }
    }
    
    protected virtual void OpenDialogDidFinish()
    {
    }

    public virtual void CloseDialog()
    {
        // The z slot is returned and the layer popped before any event fires, so handlers already
        // see the dialog underneath as the top layer.
        zCurrentOrder += kZOrderStep;
        UIManager.PopLayer(transform);
        
        if (DialogWillCloseEvent != null)
        {
            DialogWillCloseEvent(this);
        }

        if ((animations & AnimationFlags.OnClose) == AnimationFlags.OnClose)
        {
            AnimateCloseDialog();
        }
        else
        {
            DestroyDialog();
        }
    }

    protected virtual void DestroyDialog()
    {
        if (DialogDidCloseEvent != null)
        {
            DialogDidCloseEvent(this);
        }

        // DestroyObject is deferred to the end of the frame, so the DialogDidCloseEvent handlers
        // above still get a live object.
        DestroyObject(gameObject);
    }

    protected virtual void AnimateOpenDialog()
    {
        FX.Sound.Play(SFX.DialogOpen);

        Vector3 pos = dialog.transform.localPosition;
        // The dialog starts 200 units above its rest position and tweens down to y 0. BackOut
        // makes it overshoot slightly before settling, and OpenDialogDidFinish runs only when the
        // tween completes.
        pos.y = 200;
        dialog.transform.localPosition = pos;

        pos.y = 0;

        Go.to(dialog, 0.25f, new GoTweenConfig()
            .localPosition(pos)
            .setUpdateType(GoUpdateType.TimeScaleIndependentUpdate)
            .setEaseType(GoEaseType.BackOut)
            .onComplete((obj) => {
            OpenDialogDidFinish();
        }));

        if (!hideLayerFadeBackground && layerFadeBackground != null)
        {
            // Alpha is forced to 0 first, so the backdrop fades from clear to 0.8 over 0.4 seconds
            // whatever its stored color was.
            Color color = layerFadeBackground.renderer.material.color;
            color.a = 0.0f;
            layerFadeBackground.renderer.material.color = color;
            color.a = 0.8f;
            Go.to(layerFadeBackground.renderer.material, 0.4f, new GoTweenConfig()
                .materialColor(color)
                .setUpdateType(GoUpdateType.TimeScaleIndependentUpdate));
        }
    }
    protected virtual void AnimateCloseDialog()
    {
        FX.Sound.Play(SFX.DialogClose);

        Vector3 pos = dialog.transform.localPosition;
        pos.y = 200;

        GoTweenConfig tweenConfig = new GoTweenConfig()
            .localPosition(pos)
            .setUpdateType(GoUpdateType.TimeScaleIndependentUpdate)
            .setEaseType(GoEaseType.ExpoInOut);

        // The completion callback is attached only if someone is subscribed at this moment;
        // handlers added later during the slide are not called.
        if (DialogDidAnimateCloseEvent != null)
        {
            tweenConfig.onComplete((obj) => {
                DialogDidAnimateCloseEvent(this);
            });
        }

        Go.to(dialog, 0.5f, tweenConfig);

        if (!hideLayerFadeBackground && layerFadeBackground != null)
        {
            Color color = layerFadeBackground.renderer.material.color;
            color.a = 0.0f;
            Go.to(layerFadeBackground.renderer.material, 0.6f, new GoTweenConfig()
                .materialColor(color)
                .setUpdateType(GoUpdateType.TimeScaleIndependentUpdate));
        }

        // Destruction is timed separately rather than chained to the tween, so it happens even
        // when the slide has no callback.
        StartCoroutine("DestroyDialogAfter");
    }

    /// <summary>
    /// Counts real time, so it keeps running when Time.timeScale is 0, matching the
    /// time-scale-independent tweens. The 0.61 seconds outlasts both the 0.5 second slide and the
    /// 0.6 second fade.
    /// </summary>
    IEnumerator DestroyDialogAfter()
    {
        float seconds = 0.61f;
        float t0 = Time.realtimeSinceStartup;
        float s = 0f;
        while (s < seconds)
        {
            yield return 0;
            s = Time.realtimeSinceStartup - t0;
        }
        DestroyDialog();
    }

    /// <summary>
    /// GetComponentsInChildren with true includes the root itself and inactive children, so the
    /// whole hierarchy moves to the layer.
    /// </summary>
    public static void SetLayerRecursively (GameObject go, int layerNumber) 
    {   
        foreach (Transform trans in go.GetComponentsInChildren<Transform>(true)) 
        {
            trans.gameObject.layer = layerNumber;
        }
    }

    public virtual void EscAction()
    {
        CloseDialog();
    }

    public virtual void LateUpdate()
    {
        // CanReceiveEvents passes only when this dialog is the current top layer or sits under it.
        if (Input.GetKeyDown(KeyCode.Escape) && UIManager.CanReceiveEvents(this.transform))
        {
            EscAction();
        }
    }
}
