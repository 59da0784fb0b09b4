/*
 * Fades a GUI overlay in and out with its required TweenAlpha, keeping offsetRoot placed by
 * DisplayUtility's GUI offset while shown. Show recomputes the offset, subscribes to display
 * configuration changes, activates the object and plays the fade forward. Hide plays it in
 * reverse, unsubscribes, and has Disable deactivate the object once that reverse tween finishes.
 * Show(duration) schedules Hide after the delay.
 */
using UnityEngine;

[RequireComponent(typeof(TweenAlpha))]
public class GUIOverlay : MonoBehaviour
{
    #region Inspector Members
    [SerializeField]
    private Transform offsetRoot;

    #endregion // Inspector Members

    private TweenAlpha tweenAlpha = null;
    protected TweenAlpha TweenAlpha
    {
        get
        {
            if (tweenAlpha == null)
            {
                tweenAlpha = GetComponent<TweenAlpha>();
            }
            return tweenAlpha;
        }
    }

    /// <summary>
    /// Called by Unity
    /// </summary>
    private void Awake()
    {
        // Only offsetRoot carries the display offset; the overlay itself sits at its parent's
        // origin with no rotation.
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
    }

    public virtual void Show(float duration)
    {
        Show();
        MonoBehaviourProxy.ExecuteAfterDelay(duration, () => { Hide(); });
    }

    public virtual void Show()
    {
        DisplayConfigurationChangedHandler();
        // Removing before adding keeps repeated Show calls from subscribing the handler twice.
        DisplayUtility.DisplayConfigurationChanged -= DisplayConfigurationChangedHandler;
        DisplayUtility.DisplayConfigurationChanged += DisplayConfigurationChangedHandler;
        // Clearing onFinished drops a Disable queued by an earlier Hide, so showing during a
        // fade-out does not end with the object deactivated.
        TweenAlpha.onFinished.Clear();
        gameObject.SetActive(true);
        TweenAlpha.PlayForward();
    }

    protected virtual void Hide()
    {
        TweenAlpha.onFinished.Clear();
        EventDelegate.Add(TweenAlpha.onFinished, Disable, true);
        TweenAlpha.PlayReverse();
        DisplayUtility.DisplayConfigurationChanged -= DisplayConfigurationChangedHandler;
    }

    public virtual void Disable()
    {
        gameObject.SetActive(false);
    }

    protected void DisplayConfigurationChangedHandler()
    {
        Vector3 guiOffset = DisplayUtility.CalculateGUIOffset();
        offsetRoot.localPosition = guiOffset;
    }
}
