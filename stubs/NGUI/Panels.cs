// Stand-in for NGUI's containers (UIPanel, UIDrawCall, UIRoot, UIWidgetContainer, UIGrid, UIAnchor, UIStretch) and
// controls (UIProgressBar, UIInput, UIButtonColor, UIButton, UIButtonScale): panels keep their alpha and clipping,
// grids place their children in cells; nothing is drawn.
using System;
using UnityEngine;

public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
	public UIDrawCall.Clipping clipping { get; set; }
	/// <summary>Clipping rectangle: centre x, y and size z, w.</summary>
	public Vector4 baseClipRegion { get; set; } = new Vector4(0f, 0f, 300f, 200f);
	public Vector2 clipSoftness { get; set; } = new Vector2(4f, 4f);
	public Vector2 clipOffset { get; set; }
	/// <summary>The clipping rectangle moved by the clip offset.</summary>
	public Vector4 finalClipRegion
	{
		get { Vector4 r = baseClipRegion; return new Vector4(r.x + clipOffset.x, r.y + clipOffset.y, r.z, r.w); }
	}
	/// <summary>Height of the clipping rectangle.</summary>
	public float height { get { return baseClipRegion.w; } }
}

public class UIDrawCall : MonoBehaviour
{
	public enum Clipping { None, TextureMask, SoftClip, ConstrainButDontClip }
}

public class UIRoot : MonoBehaviour
{
	/// <summary>Sends a message to every active behaviour under every UI root.</summary>
	public static void Broadcast(string funcName)
	{
		foreach (UIRoot root in FindObjectsOfType<UIRoot>())
			foreach (MonoBehaviour b in root.GetComponentsInChildren<MonoBehaviour>())
				if (b) Player.SendMessageTo(b, funcName);
	}
}

public class UIWidgetContainer : MonoBehaviour { }

public class UIGrid : UIWidgetContainer
{
	public enum Arrangement { Horizontal, Vertical, CellSnap }
	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive;

	/// <summary>Places its children when it starts, as NGUI's grid does.</summary>
	void Start() { Reposition(); }

	/// <summary>The children to place, in order (sorted when sorting asks for it); inactive ones left out when hideInactive.</summary>
	public BetterList<Transform> GetChildList()
	{
		var list = new BetterList<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
		}
		if (sorting == Sorting.Alphabetic) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		else if (sorting == Sorting.Horizontal) list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
		else if (sorting == Sorting.Vertical) list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
		return list;
	}

	/// <summary>Places the children in cells.</summary>
	public void Reposition() { ResetPosition2(GetChildList()); }

	/// <summary>The game's NGUI copy: places the given items in cells, row by row (or column by column when vertical),
	/// maxPerLine to a line, then shifts the block so that the pivot lies on the grid's origin.</summary>
	public void ResetPosition2(BetterList<Transform> list)
	{
		int lines = 0, along = 0;
		for (int i = 0; i < list.size; i++)
		{
			int a = maxPerLine > 0 ? i % maxPerLine : i, l = maxPerLine > 0 ? i / maxPerLine : 0;
			along = Math.Max(along, a);
			lines = Math.Max(lines, l);
		}
		bool vertical = arrangement == Arrangement.Vertical;
		float spanX = (vertical ? lines : along) * cellWidth, spanY = (vertical ? along : lines) * cellHeight;
		Vector2 po = NGUIMath.GetPivotOffset(pivot);
		float shiftX = po.x * spanX, shiftY = (po.y - 1f) * spanY;
		for (int i = 0; i < list.size; i++)
		{
			int a = maxPerLine > 0 ? i % maxPerLine : i, l = maxPerLine > 0 ? i / maxPerLine : 0;
			int x = vertical ? l : a, y = vertical ? a : l;
			Transform t = list[i];
			t.localPosition = new Vector3(x * cellWidth - shiftX, -y * cellHeight - shiftY, t.localPosition.z);
		}
	}
}

/// <summary>Keeps its object at a side of the screen; the stand-in has no screen to follow.</summary>
public class UIAnchor : MonoBehaviour
{
	/// <summary>The game's NGUI copy: re-anchors at once.</summary>
	public void UpdateAnchoring() { }
}

/// <summary>Stretches its object to the screen; the stand-in has no screen to follow.</summary>
public class UIStretch : MonoBehaviour
{
	/// <summary>The game's NGUI copy: re-stretches at once.</summary>
	public void UpdateStretching() { }
}

public class UIProgressBar : UIWidgetContainer
{
	float mValue = 1f;
	public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

public class UIInput : MonoBehaviour
{
	string mValue = "";
	public string value { get { return mValue; } set { mValue = value ?? ""; } }
}

public class UIButtonColor : UIWidgetContainer
{
	public enum State { Normal, Hover, Pressed, Disabled }

	State mState = State.Normal;

	/// <summary>Sets the button's state; its colours are not drawn here.</summary>
	public void SetState(State state, bool instant) { mState = state; }
}

public class UIButton : UIButtonColor { }

public class UIButtonScale : MonoBehaviour { }
