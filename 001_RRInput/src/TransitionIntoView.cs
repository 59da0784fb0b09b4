using BradaNo.Tools;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Positions a transform in the world so that it transitions into the camera view.
/// </summary>
public class TransitionIntoView : MonoBehaviour
{
    #region Inspector Members

    [SerializeField]
    private AnimationCurve positionAnimation = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
    [SerializeField]
    private AnimationCurve rotationAnimation = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
    [SerializeField]
    private Camera targetCamera; // This is the camera that this transition will adjust to.
    [SerializeField]
    private bool alwaysTransitionToCamera;

    #endregion // Inspector Members

    /// <summary>
    /// This value is used to force the current transition to stop.
    /// </summary>
    public static bool interruptCurrentTransition = false;

    /// <summary>
    /// This is the start position offset relative to the camera view (+z).
    /// </summary>
    public Vector3 objectToCameraInitialPositionOffset = new Vector3(250, 500, 2880);
    /// <summary>
    /// This is the start rotation offset relative to the camera view (+z).
    /// </summary>
    public Vector3 objectToCameraInitialRotationOffset = new Vector3(20f, 80f, 0);

    private static Coroutine activeTransition = null;
    private static TransitionIntoView activeTransitionOwner = null; // Instance that runs the active transition
    private static List<Action> onComplete = new List<Action>();  // OnComplete callbacks

    /// <summary>
    /// Called by Unity
    /// </summary>
    void OnDisable()
    {
        if (activeTransitionOwner == this)
            CancelCurrentTransition();
    }

    /// <summary>
    /// Returns true if there is an active transition.
    /// </summary>
    public static bool IsTransitionActive { get { return activeTransition != null; } }

    /// <summary>
    /// Stops an active transition. Completion callbacks are executed.
    /// </summary>
    public void CancelCurrentTransition()
    {
        if (activeTransition != null)
        {
            if (activeTransitionOwner != null)
            {
                activeTransitionOwner.StopCoroutine(activeTransition);
            }
            activeTransition = null;
            ExecuteOnCompleteCallbacks();
        }
    }

    /// <summary>
    /// Registers a callback to be executed once when the current transition is complete
    /// </summary>
    public static void RegisterOnCompleteCallback(Action onComplete)
    {
        TransitionIntoView.onComplete.Add(onComplete);
    }

    /// <summary>
    /// Unregisters an uncompleted callback registered by <see cref="RegisterOnCompleteCallback"/>.
    /// </summary>
    /// <returns><c>true</c>, if the callback object exists, <c>false</c> otherwise.</returns>
    public static bool UnregisterOnCompleteCallback(Action onComplete)
    {
        return TransitionIntoView.onComplete.Remove(onComplete);
    }

    /// <summary>
    /// Starts a transition into the view of the camera over duration time.
    /// </summary>
    /// <param name="duration">Duration of the transition animation in seconds.</param>
    /// <param name="forceCameraMove">A value that causes the camera's position to be animated in.</param>
    public void Transition(float duration, bool forceCameraMove = false)
    {
        if (targetCamera == null)
        {
            PDLogger.LogWarning(this, "No target camera assigned for this transition");
            return;
        }

        CancelCurrentTransition();
        interruptCurrentTransition = false;

        if (interruptCurrentTransition)
        {
            return;
        }

        if (gameObject.activeInHierarchy)
        {
            activeTransitionOwner = this;
            activeTransition = StartCoroutine(TransitionCoroutine(duration, forceCameraMove));
        }
    }

    /// <summary>
    /// Movement and rotation are animated in via AnimationCurves. The duration runs linearly from 0 to 1
    /// and is then passed to the respective animation curve.
    /// </summary>
    /// <param name="duration">Duration of the transition animation in seconds.</param>
    /// <param name="forceCameraMove">A value that causes the camera to be transitioned into place.</param>
    private IEnumerator TransitionCoroutine(float duration, bool forceCameraMove)
    {
        Vector3 offset = DisplayUtility.CalculateGUIOffset();
        Transform moving;
        Transform referenceTransform;
        Vector3 startPosition;
        Quaternion startRotation;
        Vector3 endPosition;
        Quaternion endRotation;

        if (GUIManager.CurrentGUIMode == GUIManager.GUIMode.MainMenu && !alwaysTransitionToCamera || forceCameraMove)
        {
            moving = targetCamera.transform;
            referenceTransform = transform;
            startPosition = moving.position;
            startRotation = moving.rotation;
            endPosition = referenceTransform.TransformPoint(-offset);
            endRotation = referenceTransform.rotation;
        }
        else if (GUIManager.CurrentGUIMode == GUIManager.GUIMode.Gameplay || alwaysTransitionToCamera)
        {
            moving = transform;
            referenceTransform = targetCamera.transform;
            Vector3 offsetWithZClampedToZero = offset;
            offsetWithZClampedToZero.z = 0;
            startPosition = referenceTransform.TransformPoint(objectToCameraInitialPositionOffset + offsetWithZClampedToZero);
            startRotation = referenceTransform.rotation * Quaternion.Euler(objectToCameraInitialRotationOffset);
            endPosition = referenceTransform.TransformPoint(offset);
            endRotation = referenceTransform.rotation;
        }
        else
        {
            PDLogger.LogWarning(this, "GUI transitions are not enabled when the GUI is disabled");
            activeTransition = null;
            yield break;
        }

        // Functions expect local space
        startPosition = moving.parent.InverseTransformPoint(startPosition);
        startRotation = Quaternion.Inverse(moving.parent.rotation) * startRotation;
        endPosition = moving.parent.InverseTransformPoint(endPosition);
        endRotation = Quaternion.Inverse(moving.parent.rotation) * endRotation;
        moving.localPosition = startPosition;
        moving.localRotation = startRotation;

        float interpolationFactor = 0;
        yield return new WaitForEndOfFrame();
        while (interpolationFactor <= 1)
        {
            float positionFactor = positionAnimation.Evaluate(interpolationFactor);
            moving.localPosition = Vector3.Lerp(startPosition, endPosition, positionFactor);
            float rotationFactor = rotationAnimation.Evaluate(interpolationFactor);
            moving.localRotation = Quaternion.Lerp(startRotation, endRotation, rotationFactor);
            yield return new WaitForEndOfFrame();
            interpolationFactor += Time.unscaledDeltaTime / duration;
        }

        moving.localPosition = endPosition;
        moving.localRotation = endRotation;

        // Transition has completed
        activeTransition = null;
        ExecuteOnCompleteCallbacks();
    }

    /// <summary>
    /// Executes the on complete callbacks.
    /// </summary>
    private static void ExecuteOnCompleteCallbacks()
    {
        // If the callback Count is 0, 'List onComplete' should not be reallocated
        if (onComplete.Count > 0)
        {
            List<Action> callbacks = onComplete;
            onComplete = new List<Action>();
            for (int i = 0; i < callbacks.Count; ++i)
            {
                callbacks[i]();
            }
        }
    }
}
