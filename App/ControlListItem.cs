/*
 * Base list entry whose subclasses report their layout height and react to list notifications.
 */
using UnityEngine;

public class ControlListItem : MonoBehaviour
{
		public ControlList list;
		
		public virtual float ItemHeight()
		{
				return 0;
		}
		
		public virtual void NotifyItem(int param)
		{
		}
}
