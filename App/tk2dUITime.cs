/*
 * Supplies a frame time for UI that keeps advancing when Time.timeScale pauses the game; Init
 * seeds it, and Update must run once per frame to refresh it.
 */
using UnityEngine;

public static class tk2dUITime
{
    private static double lastRealTime = 0f;
    private static float _deltaTime = 1f / 60f;

    public static float deltaTime { get { return _deltaTime; } }

    public static void Init() {
        lastRealTime = Time.realtimeSinceStartup;
        _deltaTime = Time.maximumDeltaTime;
    }

    public static void Update() {

        float currentRealTime = Time.realtimeSinceStartup;
        // When paused, real elapsed time is used, capped at 2/30 s; otherwise timeScale is divided
        // out, so 0.008 at scale 0.5 gives 0.016.
        if (Time.timeScale < 0.001f) {
            _deltaTime = Mathf.Min(2f / 30f, (float)(currentRealTime - lastRealTime));
        }
        else {
            _deltaTime = Time.deltaTime / Time.timeScale;
        }
        lastRealTime = currentRealTime;
    }

}
