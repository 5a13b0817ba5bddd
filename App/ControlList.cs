/*
 * Stacks list items downward inside a scroller's content and hides items outside the visible span
 * whenever the scroll offset changes. Layout places each item below the previous one, starting at
 * contentOrigin, and hands the total length to the scroller. ItemHeightDidChange runs Layout
 * again, can scroll to reveal the changed item, and clamps the offset to the valid range. AddItem
 * moves an item under the content, and NotifyAllItems passes an int to every item except the
 * sender.
 */
using System.Collections.Generic;
using UnityEngine;

public class ControlList : MonoBehaviour
{
		public ControlScroller scroller;
		public float gapHeight;
		public List<ControlListItem> items;
	
		private void Awake()
		{
				// The handler is attached in Awake, so scroller must be assigned in the inspector
				// before this component wakes.
				scroller.EventScrollOffsetDidChange += delegate(float offset) {
						float visibleAreaMax = offset + scroller.visibleAreaLength;
						foreach(ControlListItem item in items)
						{
								Vector3 pos = item.transform.localPosition;
								// y is the distance down from the content top to the item's top
								// edge, in the same units as the scroll offset.
								float y = scroller.contentOrigin - pos.y;
								float y2 = y + item.ItemHeight();
								// The product is <= 0 when the item's span [y, y2] overlaps the
								// visible span [offset, visibleAreaMax]. With offset 100 and
								// visible length 200, visibleAreaMax = 300: an item at 250-350
								// gives -250 * 50 < 0 and is shown; an item at 400-500 gives
								// -400 * -100 > 0 and is hidden.
								// Touching edges count as visible.
								float visibility = (offset - y2) * (visibleAreaMax - y);
								item.gameObject.SetActive(visibility <= 0);
						}
				};
		}
		
		public void Layout()
		{
				float totalHeight = 0;
				Vector3 pos = new Vector3(0, scroller.contentOrigin, -1.0f);
				foreach(ControlListItem item in items)
				{
						item.transform.localPosition = pos;
						// A gap follows every item, the last one too. Three items of height 40
						// with gapHeight 10 give totalHeight 150.
						float height = gapHeight + item.ItemHeight();
						totalHeight += height;
						pos.y -= height;
				}
		
				scroller.contentLength = totalHeight;
				scroller.Layout();
		}
	
		public void AddItem(ControlListItem item)
		{
				items.Add(item);
				// The scale is saved because a change of parent keeps world scale, which would
				// change the item's local scale.
				Vector3 scale = item.transform.localScale;
				item.transform.parent = scroller.content;
				item.transform.localScale = scale;
				item.list = this;
		}
	
		public void Clear()
		{
				// Destroys every child of the content, not only the listed items. Unity's Destroy
				// takes effect at the end of the frame.
				foreach(Transform item in scroller.content)
				{
						Destroy(item.gameObject);
				}
				
				items.Clear();
		}
		
		public void ItemHeightDidChange(ControlListItem item, float height, bool ensureItemIsVisible)
		{
				Layout();
			
				float scrollOffset = scroller.scrollOffset;
				// maxOffset is negative when the content is shorter than the visible area, for
				// example content 100 and visible 300 give -200. The offset is then clamped to
				// -200 and after that to 0, so the 0 check must come last.
				float maxOffset = scroller.contentLength - scroller.visibleAreaLength;
				if(ensureItemIsVisible)
				{
						// determine if item is visible
						// force scrolling if not.
						
						Vector3 pos = item.transform.localPosition;
						float y = scroller.contentOrigin - pos.y;
						float y2 = y + height;
						float visibleAreaMax = scrollOffset +  scroller.visibleAreaLength;
				
						if(y < scroller.scrollOffset)
						{
								// [A] above
								scrollOffset = y;
						}
						else if(y2 > visibleAreaMax)
						{
								// [V] bottom out
								scrollOffset = scroller.scrollOffset + y2 - visibleAreaMax;
						}
				}
				
				if(scrollOffset > maxOffset)
				{
						scrollOffset = maxOffset;
				}
				if(scrollOffset < 0)
				{
						scrollOffset = 0;
				}
		
				scroller.scrollOffset = scrollOffset;
		}
	
		public void NotifyAllItems(ControlListItem exceptItem, int param)
		{
				foreach(ControlListItem item in items)
				{
						if(item != exceptItem)
								item.NotifyItem(param);
				}
		}
}
