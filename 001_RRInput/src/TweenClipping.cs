/*
 * An NGUI tweener that, on each OnUpdate, writes Vector4.Lerp(from, to, factor) into the UIPanel's
 * baseClipRegion, fetched once and cached. With the defaults, factor 0.5 gives (0, 0, 200, 200).
 */
using UnityEngine;

public class TweenClipping : UITweener
{
    public Vector4 from = new Vector4(0f, 0f, 0, 0);
    public Vector4 to = new Vector4(0f, 0f, 400, 400);

    private UIPanel mPanel;

    public UIPanel cachedPanel
    {
        get
        {
            if (mPanel == null)
            {
                mPanel = GetComponent<UIPanel>();
            }
            return mPanel;
        }
    }

    public Vector4 value { get { return cachedPanel.baseClipRegion; } set { cachedPanel.baseClipRegion = value; } }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Vector4.Lerp(from, to, factor);
    }
}
