using BradaNo.Tools;
using UnityEngine;

/// <summary>
/// Animates the NGUI text using Unity Animation Curves to scale the text out in x and y, change the alpha, and
/// rotate around the local Z axis. Thesee can be combined single-pass animations with two or more text changes. When
/// the animation passes a adjusted normalized point, the text switches to the other value.
/// </summary>
public class GUIAnimatedText : MonoBehaviour
{
	[SerializeField]
	private UILabel countdownLabel;
    [SerializeField]
    private AnimationCurve xScaleCurve = AnimationCurve.Linear(0,1,1,1);
    [SerializeField]
    private AnimationCurve yScaleCurve = AnimationCurve.Linear(0,1,1,1);
	[SerializeField]
	private AnimationCurve zRotationCurve = AnimationCurve.Linear(0,0,1,0);
	[SerializeField]
	private AnimationCurve alphaCurve = AnimationCurve.Linear(0,1,1,1);
    [SerializeField]
    private float animDuration = 0.5f;
	[Tooltip("The point in the animation when the text changes to the new value. This a normalized fraction of the " +
		"animation duration, so 0.5 means halfway.")]
    [Range(0,1)]
	[SerializeField]
	private float textSwitchPoint = 0.5f;
	
    private UILabel AnimatedLabel
    {
        get
        {
            if (animatedLabel == null)
            {
                animatedLabel = GetComponent<UILabel>();
            }
            return animatedLabel;
        }
    }

    private UILabel animatedLabel;
    private string targetText;
    
    private float animStartTime;
    private bool hasTextSwitched;

    private void Update()
    {
        float factor = Mathf.Clamp01((Time.realtimeSinceStartup - animStartTime) / animDuration);
        Sample(factor);

        if (!hasTextSwitched && factor >= textSwitchPoint)
        {
            hasTextSwitched = true;
            countdownLabel.text = targetText;
        }
        
        IsAnimating = factor < 1;
        enabled = IsAnimating;
    }

    public bool IsAnimating { get; private set; }

    public void SetText(string text, bool animate = true)
    {
        targetText = text;
        
        // Make sure we're in the correct state before animating
        if (!IsAnimating)
        {
            Sample(0);
        }

        if (animate)
        {
            hasTextSwitched = false;
            if (!IsAnimating) animStartTime = Time.realtimeSinceStartup;
        }
        else
        {
            // Just update the text
            countdownLabel.text = text;
        }

        IsAnimating = animate;
        enabled = IsAnimating;
    }

    public void Hide()
    {
        SetText(null, true);
    }

    private void Sample(float factor)
    {
        transform.localScale = new Vector3(xScaleCurve.Evaluate(factor), yScaleCurve.Evaluate(factor), 1f);
        transform.localRotation = Quaternion.Euler(0,0,zRotationCurve.Evaluate(factor));
        countdownLabel.alpha = alphaCurve.Evaluate(factor);
    }
}
