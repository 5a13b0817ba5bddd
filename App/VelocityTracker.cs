using UnityEngine;
/**
 * Helper for tracking the velocity of touch events, for implementing
 * flinging and other such gestures.
 */
public class VelocityTracker
{
    /**
     * Number of motion events to track.
     * An increasing number improves the accuracy of the velocity calculation because
     * it takes into account samples over a longer period of time, but at the expense
     * of allowing the pointer to drift outside of the bounds of the view for a longer
     * period of time.
     */
    private const int NUM_PAST = 10;

    /**
     * Threshold for determining that a pointer has stopped moving.
     */
    private const int LONGEST_PAST_TIME = 200;

    // Horizontal velocity.
    float mXVelocity;

    // Vertical velocity.
    float mYVelocity;

    private float[] mPastX = new float[NUM_PAST];
    private float[] mPastY = new float[NUM_PAST];
    private float[] mPastTime = new float[NUM_PAST];

    public VelocityTracker()
    {
    }

    /**
     * Reset the velocity tracker back to its initial state.
     */
    public void clear()
    {
        // A zero time marks the end of stored samples, so zeroing the first entry empties the
        // history. A real sample at time 0 would also read as empty.
        mPastTime[0] = 0;
    }

    /**
     * Add a user's movement to the tracker.  You should call this for the
     * initial touch, the following moves that you receive, and the
     * final release.
     *
     * @param pos The position of the pointer.
     * @param time The time of the sample.
     */
    public void addPoint(Vector2 pos, float time)
    {
        int oldestIndex = -1;
        int N = NUM_PAST;
        int i;
        float[] pastTime = mPastTime;
        // Finds the end of the stored samples and the newest sample that is too old; everything up
        // to it is dropped.
        for (i = 0; i < N; i++)
        {
            if (pastTime[i] == 0)
            {
                break;
            }
            if (pastTime[i] < time - LONGEST_PAST_TIME)
                oldestIndex = i;
        }
        // Buffer full with no stale samples: drop the oldest one to make room.
        if (i == N && oldestIndex < 0)
        {
            oldestIndex = 0;
        }

        // Keeps the shift from removing the slot where the new sample is about to be written.
        if (i == oldestIndex)
            oldestIndex--;
        float[] pastX = mPastX;
        float[] pastY = mPastY;

        if (oldestIndex >= 0)
        {
            int fromIndex = oldestIndex + 1;
            int quantity = N - oldestIndex - 1;
            System.Array.Copy(pastX, fromIndex, pastX, 0, quantity);
            System.Array.Copy(pastY, fromIndex, pastY, 0, quantity);
            System.Array.Copy(pastTime, fromIndex, pastTime, 0, quantity);
            // After shifting the kept samples to the front, the write index moves back by the
            // number dropped.
            i -= (oldestIndex + 1);
        }

        pastX[i] = pos.x;
        pastY[i] = pos.y;
        pastTime[i] = time;
        i++;

        // Writes the end marker unless the buffer is full.
        if (i < N)
        {
            pastTime[i] = 0;
        }
    }

    /**
     * Equivalent to invoking {@link #computeCurrentVelocity(int, float)}
     * with a maximum velocity of Float.MAX_VALUE.
     *
     * @see #computeCurrentVelocity(int, float)
     */
    public void computeCurrentVelocity(int units)
    {
        computeCurrentVelocity(units, float.MaxValue);
    }

    /**
     * Compute the current velocity based on the points that have been
     * collected.  Only call this when you actually want to retrieve velocity
     * information, as it is relatively expensive.  You can then retrieve
     * the velocity with {@link #getXVelocity()} and
     * {@link #getYVelocity()}.
     *
     * @param units The units you would like the velocity in.  A value of 1
     * provides pixels per millisecond, 1000 provides pixels per second, etc.
     * @param maxVelocity The maximum velocity that can be computed by this method.
     * This value must be declared in the same unit as the units parameter. This value
     * must be positive.
     */
    public void computeCurrentVelocity(int units, float maxVelocity)
    {
        float[] pastX = mPastX;
        float[] pastY = mPastY;
        float[] pastTime = mPastTime;

        float oldestX = pastX[0];
        float oldestY = pastY[0];
        float oldestTime = pastTime[0];
        float accumX = 0;
        float accumY = 0;

        int N = 0;
        while (N < NUM_PAST)
        {
            if (pastTime[N] == 0)
            {
                break;
            }
            N++;
        }
        // If we have running samples, skip the last sample.
        if (N > 3)
        {
            N--;
        }

        // Each velocity is measured from the oldest sample and blended into a running average that
        // halves the older value, so later samples weigh more. Example: 10 then 20 averages to 15,
        // then 30 gives 22.5.
        for (int i = 1; i < N; i++)
        {
            // The short time delta destroy the whole value
            // skip it
            float dur = pastTime[i] - oldestTime;
            // Samples almost at the oldest time would give a huge velocity and are skipped.
            if (dur <= 0.0001)
                continue;
            float dist = (pastX[i] - oldestX);
            float vel = (dist / dur) * units;   // pixels/frame.
            // An exact zero average is treated as unset, so the next value replaces it instead of
            // being averaged.
            if (accumX == 0) accumX = vel;
            else accumX = (accumX + vel) * .5f;

            dist = (pastY[i] - oldestY);
            vel = (dist / dur) * units;   // pixels/frame.
            if (accumY == 0) accumY = vel;
            else accumY = (accumY + vel) * .5f;
        }
        // Clamps to plus or minus maxVelocity, keeping the sign.
        mXVelocity = accumX < 0.0f ? Mathf.Max(accumX, -maxVelocity) : Mathf.Min(accumX, maxVelocity);
        mYVelocity = accumY < 0.0f ? Mathf.Max(accumY, -maxVelocity) : Mathf.Min(accumY, maxVelocity);
    }

    /**
     * Retrieve the last computed X velocity.  You must first call
     * {@link #computeCurrentVelocity(int)} before calling this function.
     *
     * @return The previously computed X velocity.
     */
    public float getXVelocity()
    {
        return mXVelocity;
    }

    /**
     * Retrieve the last computed Y velocity.  You must first call
     * {@link #computeCurrentVelocity(int)} before calling this function.
     *
     * @return The previously computed Y velocity.
     */
    public float getYVelocity()
    {
        return mYVelocity;
    }

    public Vector2 getFirstPosition()
    {
        // Oldest stored sample, not necessarily the first touch, since old samples are dropped.
        return new Vector2(mPastX[0], mPastY[0]);
    }
}
