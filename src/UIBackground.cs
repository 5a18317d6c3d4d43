using UnityEngine;

public class UIBackground : MonoBehaviour
{
	UISprite background;

	public UIToolkit spriteToolkit;
	public static int xLeft, xRight, yTop, yBottom, yScreenBottom;
	// Use this for initialization
	void Start ()
	{
		// Static, so every script shares one set of edges; values are truncated to whole pixels
		// and hold zero until this Start runs.
		xLeft = (int)UIRelative.xPercentFrom (UIxAnchor.LEFT);
		xRight = (int)UIRelative.xPercentFrom (UIxAnchor.RIGHT);
		yTop = (int)UIRelative.yPercentFrom (UIyAnchor.TOP);
		yBottom = (int)UIRelative.yPercentFrom (UIyAnchor.BOTTOM);

	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
