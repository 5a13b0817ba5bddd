using UnityEngine;

/// <summary>
/// Lets a container, such as a scroller, decide whether a touch at pos may reach one of its controls.
/// </summary>
public interface ControlHitBoxFilter
{
		bool HitBoxFilter(ControlBase ctl, Vector3 pos);
}
