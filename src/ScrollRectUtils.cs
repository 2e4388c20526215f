public class ScrollRectUtils
{
	public static float CenterNormalizedPosition(int n, float screenWidth, float tabWidth, int selectedIndex)
	{
		var sumTabWidth = tabWidth * n;
		// All tabs fit on screen, so there is nothing to scroll.
		if (sumTabWidth <= screenWidth) return 0.0f;
		// Fraction of the scrollable width one tab step covers.
		var hiddenTabWidth = tabWidth / (sumTabWidth - screenWidth);
		var t1 = hiddenTabWidth * selectedIndex;
		var t2 = t1 - (float)((screenWidth / 2 - tabWidth * 0.5) / tabWidth) * hiddenTabWidth;
		return UnityEngine.Mathf.Clamp(t2, 0.0f, 1.0f);
	}
}
