using UnityEngine;

// The vertices for the line shouldn't be shared between multiple lines
public class CustomLineVertex : object
{
    /// <summary>
    /// Fields are mutable per instance, so a shared vertex would change every line using it.
    /// </summary>
    public Vector3 position = Vector3.zero;
    public Color color = Color.white;
    public float width = 1f;
}
