/*
 * Three-dot page indicator; ActivatePage moves the highlighted sprite from the previous page to
 * the given one, for pages 0 to 2.
 */
using UnityEngine;

public class PageIndicator : MonoBehaviour
{
	public tk2dSprite page0;
	public tk2dSprite page1;
	public tk2dSprite page2;
	
	private int currentPage = 0;
	
	/// <summary>
	/// Numbers outside 0 to 2 have no sprite and return null.
	/// </summary>
	private tk2dSprite GetSprite (int page) {
		if (page == 0) return page0;
		if (page == 1) return page1;
		if (page == 2) return page2;
		return null;
	}
	
	public void ActivatePage (int num) {
		tk2dSprite curr = GetSprite(currentPage);
		tk2dSprite newSprite = GetSprite (num);
		curr.SetSprite("ic_page0");
		newSprite.SetSprite("ic_page1");
		currentPage = num;
	}
	
	void Start () {
	}
	
	void Update () {
	
	}
}
