using UnityEngine;

namespace BradaNo.Tools {
public static class RectExtentions {
	
	/**
	 * Given a rect, adjusts the x and y of the rect to match the next line below.
	 * @param newHeight: Optional, give a new height to be used by the returned rect.
	 * @param useStandardSpacing: Optional, default = true, adds 3 pixels space after the current rect's y max, then returns the new rect.
	 */
	public static Rect MoveDown(this Rect rect, float? newHeight = null, bool useStandardSpacing = true)
	{
		float height = newHeight != null ? ( float )newHeight : rect.height;

		rect.yMin = rect.yMax;

		if( useStandardSpacing )
		{
			rect.yMin += 3.0f;
		}

		rect.height = height;

		return rect;
	}

	/**
	 * Given a rect, moves the X so the rect is on the line next to it's current position.
	 * @param newWidth: Optional, gives a new width to be used by the returned rect.
	 * @param spacing: Optional, modifies the X of the return rect by this distance.
	 */
	public static Rect MoveRight(this Rect rect, float? newWidth = null, float? spacing = null)
	{
		float width = newWidth != null ? ( float )newWidth : rect.width;

		rect.xMin = ( rect.xMax ) + ( spacing != null ? ( float )spacing : 0.0f );
		rect.width = width;

		return rect;
	}

}

}
