// Stand-in for NGUI's helpers (NGUITools, NGUIMath, RealTime, BetterList): adding children and components to
// objects, widget bounds and pivots, unscaled frame time and NGUI's list type.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class NGUITools
{
	/// <summary>Copies the prefab under the parent, keeping the prefab's local placement; the copy takes the parent's layer.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = UnityEngine.Object.Instantiate(prefab, parent != null ? parent.transform : null, false);
		if (parent != null) go.layer = parent.layer;
		return go;
	}

	/// <summary>The object's component of that type, added first if it has none.</summary>
	public static T AddMissingComponent<T>(GameObject go) where T : Component
	{
		T comp = go.GetComponent<T>();
		return comp != null ? comp : go.AddComponent<T>();
	}
}

public static class NGUIMath
{
	/// <summary>Where the pivot lies in a rectangle: (0, 0) bottom-left to (1, 1) top-right.</summary>
	public static Vector2 GetPivotOffset(UIWidget.Pivot pv)
	{
		var v = new Vector2(0.5f, 0.5f);
		if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.BottomLeft) v.x = 0f;
		else if (pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight) v.x = 1f;
		if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight) v.y = 1f;
		else if (pv == UIWidget.Pivot.BottomLeft || pv == UIWidget.Pivot.Bottom || pv == UIWidget.Pivot.BottomRight) v.y = 0f;
		return v;
	}

	/// <summary>Bounds, in relativeTo's space, of the enabled widgets on content (and under it when includeChildren);
	/// empty bounds at the origin when there are none.</summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content, bool includeChildren = true)
	{
		UIWidget[] widgets = includeChildren ? content.GetComponentsInChildren<UIWidget>() : content.GetComponents<UIWidget>();
		bool any = false;
		var bounds = new Bounds(Vector3.zero, Vector3.zero);
		foreach (UIWidget w in widgets)
		{
			if (!w.enabled) continue;
			foreach (Vector3 corner in w.worldCorners)
			{
				Vector3 p = relativeTo.InverseTransformPoint(corner);
				if (!any) { bounds = new Bounds(p, Vector3.zero); any = true; }
				else bounds.Encapsulate(new Bounds(p, Vector3.zero));
			}
		}
		return bounds;
	}
}

/// <summary>NGUI's time helper: the frame's unscaled time.</summary>
public class RealTime : MonoBehaviour
{
	public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}

/// <summary>NGUI's list: the first size entries of buffer are the items.</summary>
public class BetterList<T>
{
	public T[] buffer = new T[0];
	public int size;

	public T this[int i] { get { return buffer[i]; } set { buffer[i] = value; } }

	public void Add(T item)
	{
		if (size == buffer.Length) Array.Resize(ref buffer, Math.Max(8, size * 2));
		buffer[size++] = item;
	}

	/// <summary>Sorts the items, keeping the order of equal ones.</summary>
	public void Sort(Comparison<T> comparer)
	{
		T[] sorted = buffer.Take(size).OrderBy(item => item, Comparer<T>.Create(comparer)).ToArray();
		Array.Copy(sorted, buffer, size);
	}
}
