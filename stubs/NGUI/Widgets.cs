// Stand-in for NGUI's widgets (UIRect, UIWidget, UISprite, UITexture, UILabel, NGUIText, UIAtlas, UIFont): they keep
// their text, colour, alpha, depth, size and pivot; nothing is drawn. Anchoring is inert.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	/// <summary>Opacity of this rectangle, 0 to 1.</summary>
	public abstract float alpha { get; set; }

	/// <summary>Asks for the rectangle to be redrawn; nothing is drawn here.</summary>
	public virtual void Invalidate(bool includeChildren) { }

	/// <summary>Places the rectangle by its anchors; the stand-in has no anchors.</summary>
	public void UpdateAnchors() { }
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] Color mColor = Color.white;
	[SerializeField] Pivot mPivot = Pivot.Center;
	[SerializeField] int mWidth = 100;
	[SerializeField] int mHeight = 100;
	[SerializeField] int mDepth;

	public Color color { get { return mColor; } set { mColor = value; } }
	public override float alpha { get { return mColor.a; } set { mColor.a = Mathf.Clamp01(value); } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public Pivot pivot { get { return mPivot; } set { mPivot = value; } }
	public virtual int width { get { return mWidth; } set { mWidth = Mathf.Max(value, 0); } }
	public virtual int height { get { return mHeight; } set { mHeight = Mathf.Max(value, 0); } }
	public Vector2 localSize { get { return new Vector2(width, height); } }

	/// <summary>Corners in local space: bottom-left, top-left, top-right, bottom-right, placed around the pivot.</summary>
	public Vector3[] localCorners
	{
		get
		{
			Vector2 offset = NGUIMath.GetPivotOffset(mPivot);
			float x0 = -offset.x * width, y0 = -offset.y * height, x1 = x0 + width, y1 = y0 + height;
			return new[] { new Vector3(x0, y0, 0f), new Vector3(x0, y1, 0f), new Vector3(x1, y1, 0f), new Vector3(x1, y0, 0f) };
		}
	}

	/// <summary>The local corners in world space.</summary>
	public Vector3[] worldCorners
	{
		get
		{
			Vector3[] corners = localCorners;
			for (int i = 0; i < corners.Length; i++) corners[i] = transform.TransformPoint(corners[i]);
			return corners;
		}
	}

	/// <summary>The game's NGUI copy: re-applies the anchors at once; the stand-in has none.</summary>
	public void ForceAnchorUpdate() { }

	/// <summary>Marks the widget for redrawing; nothing is drawn here.</summary>
	public void MarkAsChanged() { }
}

public abstract class UIBasicSprite : UIWidget { }

public class UISprite : UIBasicSprite
{
	public UIAtlas atlas { get; set; }
	public string spriteName { get; set; }
}

public class UITexture : UIBasicSprite
{
	public Texture mainTexture { get; set; }
}

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline, Outline8 }
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }
	public enum Crispness { Never, OnDesktop, Always }

	/// <summary>The game's NGUI copy: when set, GUITextState leaves this label's style alone.</summary>
	public bool IgnoreTextStyle;

	[SerializeField] string mText = "";

	public string text { get { return mText; } set { mText = value ?? ""; } }
	public int fontSize { get; set; } = 16;
	public UIFont bitmapFont { get; set; }
	public NGUIText.Alignment alignment { get; set; }
	public Overflow overflowMethod { get; set; }
	public Crispness keepCrispWhenShrunk { get; set; } = Crispness.OnDesktop;
	public int maxLineCount { get; set; }
	public int spacingX { get; set; }
	public int spacingY { get; set; }
	public bool applyGradient { get; set; }
	public Color gradientTop { get; set; } = Color.white;
	public Color gradientBottom { get; set; } = new Color(0.7f, 0.7f, 0.7f);
	public Effect effectStyle { get; set; }
	public Color effectColor { get; set; } = Color.black;
	public Vector2 effectDistance { get; set; } = Vector2.one;

	/// <summary>Size of the text as printed on one line per line break; no font is loaded, so each character counts half the font size wide.</summary>
	public Vector2 printedSize
	{
		get
		{
			string[] lines = mText.Split('\n');
			int longest = 0;
			foreach (string line in lines) longest = Mathf.Max(longest, line.Length);
			float w = longest * (fontSize * 0.5f + spacingX);
			return new Vector2(w, lines.Length * fontSize + (lines.Length - 1) * spacingY);
		}
	}
}

public static class NGUIText
{
	public enum Alignment { Automatic, Left, Center, Right, Justified }
}

/// <summary>A sprite atlas; the stand-in holds no sprites.</summary>
public class UIAtlas : MonoBehaviour { }

/// <summary>A bitmap font; the stand-in holds no glyphs.</summary>
public class UIFont : MonoBehaviour { }
