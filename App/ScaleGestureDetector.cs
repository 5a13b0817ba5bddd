/*
 * Detects a two-finger pinch and reports it as per-frame scale ratios. Each frame it first frees
 * the slots of ended touches, then fills free slots with new touches, so a finger lifted this
 * frame ends the pinch in the same frame. While both slots are live, finger positions are taken in
 * world space through gameCamera and their movement is summed. Scaling starts once both fingers
 * have moved kMinMotionDistance. While scaling, UIManager.inst.ignoreTouches is held true and
 * EventOnScale gets current distance over previous distance. Losing either finger fires
 * EventOnScaleFinished and clears the state.
 */
using UnityEngine;

public class TouchInfo
{
    public int id = -1;
    public bool alive = false;
    public float motionDist = 0f;
    public Vector3 pos = Vector3.zero;
}

public class ScaleGestureDetector : MonoBehaviour
{
    /// <summary>
    /// Compared against distances after ScreenToWorldPoint, so the threshold is in world units, not
    /// pixels.
    /// </summary>
    private const float kMinMotionDistance = 3f;
    public Camera gameCamera;
    
    public delegate void OnScaleDelegate(float deltaScale);
    public delegate void OnScaleDelegateFinished();

    public event OnScaleDelegate EventOnScale;
    public event OnScaleDelegateFinished EventOnScaleFinished;

    bool isScaling = false;
    float deltaScale = 0f;
    float prevDistance = 0f;
    /// <summary>
    /// Two fixed slots, created in Start and reused; a slot's alive flag marks whether it tracks a
    /// finger.
    /// </summary>
    TouchInfo[] touches = new TouchInfo[2];

    void Start()
    {
        touches[0] = new TouchInfo();
        touches[0].alive = false;
        touches[1] = new TouchInfo();
        touches[1].alive = false;
    }

    void Update()
    {
        if (Input.touchCount > 0)
        {
            foreach (Touch touch in Input.touches)
            {
                if (touch.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Ended)
                {
                    UnregisterTouch(touch);
                }
            }

            // A third finger is not registered while both slots are taken.
            if (!touches[0].alive || !touches[1].alive)
            {
                foreach (Touch touch in Input.touches)
                {
                    if (touch.phase == TouchPhase.Began)
                    {
                        RegisterTouch(touch);
                    }
                }
            }

            if (touches[0].alive && touches[1].alive)
            {
                foreach (Touch touch in Input.touches)
                {
                    if (touch.phase != TouchPhase.Moved)
                        continue;

                    if (touches[0].id == touch.fingerId)
                    {
                        Vector3 pos = gameCamera.ScreenToWorldPoint(touch.position);
                        touches[0].motionDist += Vector3.Distance(pos, touches[0].pos);
                        touches[0].pos = pos;
                    }
                    else if (touches[1].id == touch.fingerId)
                    {
                        Vector3 pos = gameCamera.ScreenToWorldPoint(touch.position);
                        touches[1].motionDist += Vector3.Distance(pos, touches[1].pos);
                        touches[1].pos = gameCamera.ScreenToWorldPoint(touch.position);
                    }
                }
                //first calc
                if (isScaling == false)
                {
                    // Motion distance
                    // --------------------
                    // One point have min dist for determining scaling mode
                    if (touches[1].motionDist >= kMinMotionDistance && touches[0].motionDist >= kMinMotionDistance)
                    {
                        isScaling = true;

                        UIManager.inst.ignoreTouches = true;
                    }

                    // Recorded even in the frame scaling begins. That frame reports a ratio of 1,
                    // and the first real ratio comes a frame later.
                    prevDistance = Vector3.Distance(touches[0].pos, touches[1].pos);
                    deltaScale = 1f;
                }
                else
                {
                    // Manage scaling here
                    // --------------------
                    float curDistance = Vector3.Distance(touches[0].pos, touches[1].pos);
                    // The ratio is per frame, not total. A distance going from 2 to 2.5 reports
                    // 1.25, and listeners multiply successive values to get the overall scale.
                    deltaScale = curDistance / prevDistance;

                    prevDistance = curDistance;
                }
                // Event
                // -----
                if (EventOnScale != null)
                {
                    if (isScaling)
                        EventOnScale(deltaScale);
                }
            }
            else
            // if atleast one of the points are lost
            {
                if (EventOnScaleFinished != null && isScaling == true)
                {
                    EventOnScaleFinished();
                }

                isScaling = false;

                // Reset on every frame with touches but without two live slots, not only when a
                // pinch ends.
                UIManager.inst.ignoreTouches = false;
                touches[0].motionDist = 0f;
                touches[1].motionDist = 0f;
            }
        }
    }

    /// <summary>
    /// Uses the first free slot, resetting its motion sum so earlier movement doesn't count toward
    /// the threshold.
    /// </summary>
    void RegisterTouch(Touch touch)
    {
        TouchInfo touchInfo = null;
        if (touches[0].alive == false)
        {
            touchInfo = touches[0];
        }
        else if (touches[1].alive == false)
        {
            touchInfo = touches[1];
        }

        if (touchInfo != null)
        {
            touchInfo.alive = true;
            touchInfo.motionDist = 0f;
            touchInfo.pos = gameCamera.ScreenToWorldPoint(touch.position);
            touchInfo.id = touch.fingerId;
        }
    }

    /// <summary>
    /// Matches only live slots, so a stale id left in a freed slot is never cleared twice.
    /// </summary>
    void UnregisterTouch(Touch touch)
    {
        if (touches[0].alive && touch.fingerId == touches[0].id)
        {
            touches[0].alive = false;
        }
        else if (touches[1].alive && touch.fingerId == touches[1].id)
        {
            touches[1].alive = false;
        }
    }

    void OnDisable()
    {
        // A pinch cut off here ends as if its fingers were lifted, since their ends will be missed.
        if (isScaling)
        {
            if (EventOnScaleFinished != null)
                EventOnScaleFinished();
            touches[0].alive = false;
            touches[1].alive = false;
        }
        isScaling = false;
        UIManager.inst.ignoreTouches = false;
    }

    void OnDestroy()
    {
        // Releases the shared flag so touch handling elsewhere isn't left blocked after this
        // component is gone.
        UIManager.inst.ignoreTouches = false;
    }
}
