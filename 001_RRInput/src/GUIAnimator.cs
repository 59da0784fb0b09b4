using BradaNo.Tools;
using UnityEngine;

public class GUIAnimator : MonoBehaviour
{
    public enum State
    {
        None,
        Show,
        Idle,
        Hide
    }

    private static int NoneAnimHash = Animator.StringToHash("None");
    private static int ShowTagHash = Animator.StringToHash("Show");
    private static int HideTagHash = Animator.StringToHash("Hide");

    [SerializeField] 
    private AnimatorStateReference showAnimation;
    
    [SerializeField] 
    private AnimatorStateReference showReverseAnimation;
    
    [SerializeField] 
    private AnimatorStateReference idleAnimation;
    
    [SerializeField] 
    private AnimatorStateReference hideAnimation;
    
    [SerializeField] 
    private AnimatorStateReference hideReverseAnimation;

    [SerializeField] 
    private RuntimeAnimatorController animController;

    private Animator animator;
    private UIWidget widget;
    private GUIRelativeTranslation relativeTranslation;

    private Coroutine currentCoroutine;

    private bool doHideImmediate;
    
    private Animator Animator
    {
        get
        {
            if (animator == null)
            {
                animator = this.GetOrAddComponent<Animator>();
            }
            return animator;
        }
    }

    private UIWidget Widget
    {
        get
        {
            if (widget == null)
            {
                widget = this.GetOrAddComponent<UIWidget>();
            }
            return widget;
        }
    }

    private GUIRelativeTranslation RelativeTranslation
    {
        get
        {
            if (relativeTranslation == null)
            {
                relativeTranslation = this.GetOrAddComponent<GUIRelativeTranslation>();
            }
            return relativeTranslation;
        }
    }

    private void OnValidate()
    {
        // Initialize our managed components
        // These are hidden from the inspector to prevent those components from being removed or otherwise mucked with
        Animator.runtimeAnimatorController = animController;
        Animator.updateMode = AnimatorUpdateMode.UnscaledTime;

        Widget.enabled = true;
        Widget.width = 2;
        Widget.height = 2;

        RelativeTranslation.enabled = true;
    }

    private void Reset()
    {
        OnValidate();
    }

    public State CurrentState { get; private set; }

    private void Update()
    {             
        AnimatorStateInfo currentAnimatorState = Animator.GetCurrentAnimatorStateInfo(0);

        // Early out for invalid states
        if (currentAnimatorState.tagHash == 0)
            return;

        Widget.Invalidate(true);

        // Are we transitioning to a new state?
        // Time past 1 means completely finished
        if (currentAnimatorState.normalizedTime > 1.0f)
        {
            // We just finished showing; no transition. Go to idle
            if (currentAnimatorState.tagHash == ShowTagHash)
            {
                GoToState(State.Idle);
            }
            else if (currentAnimatorState.tagHash == HideTagHash)
            {
                // We just finished Hiding; it's safe to hide this gameObject now
                gameObject.SetActive(false);
            }
        }
    }

    private void LateUpdate()
    {
        if(doHideImmediate)
        {
            doHideImmediate = false;

            GoToState(State.Hide, immediate: true);
        }
    }
    
    private void OnDisable()
    {
        // Let's reset the animator state to blend to None without any delay
        // This fixes a bug were when running with GUIAnimators inside of the PerspectiveSwitchingRig, animations would overlap when executed
        // Alternative would be to propagate enabled state from the base aspect ratio handler rather than call OnDisable.
        if (!Animator.isInitialized)
        {
            PDLogger.LogError(this, "GUIAnimator is being disabled, but the associated Animator.isInitialized is already false. This may be caused by the Animator Component being above the GUIAnimator.");
            return;
        }

        if (animator.gameObject.activeInHierarchy) 
        {
            // Start the `None` animation, then advance to instantly to it.
            animator.Play(NoneAnimHash, 0, 0);
            
            // Advancing to an animation is two steps: First, the blend
            // timer has to be elapsed. Then, the animation has to actually
            // be displayed, which occurs on the next `Update` cycle for the
            // Animator. Advancing it two cycles forward means the blend
            // timer will be 0 and then the `None` animation will be displayed.
            animator.Update(float.Epsilon);
            animator.Update(float.Epsilon);
        }
        
        // Reset the alpha so that the next time this is used, we can see it again
        Widget.alpha = 1.0f;

        RelativeTranslation.translationFactor = Vector3.zero;
        this.transform.localScale = Vector3.one;
        this.transform.localRotation = Quaternion.identity;
    }

	public void GoToState(State newState, bool forward = true, bool immediate = false, float delay = 0)
    {
        if (CurrentState == newState && !immediate)
        {
            return;
        }

        CancelPendingAnimations();

        if (delay > 0)
        {
            currentCoroutine = MonoBehaviourProxy.ExecuteAfterDelay(delay, () => GoToState(newState, forward, immediate));
        }
        else
        {
            CurrentState = newState;

            switch (newState)
            {
                case State.Show:
                    if (immediate)
                    {
                        this.gameObject.SetActive(true);
                    }
                    else
                    {
                        AnimatorStateReference animAnimatorStateReference =
                            forward ? showAnimation : showReverseAnimation;
                        PlayAnimation(animAnimatorStateReference);
                    }
                    break;
                
                case State.Hide:
                    if (immediate)
                    {
                        this.gameObject.SetActive(false);
                    }
                    else
                    {
                        AnimatorStateReference animAnimatorStateReference =
                            forward? hideAnimation : hideReverseAnimation;
                        PlayAnimation(animAnimatorStateReference);
                    }
                    break;

                case State.Idle:
                    break;
                
                case State.None:
                    return;
                
                default:
                    PDLogger.LogErrorFormat(this, "Unimplemented {0}: {1}", newState.GetType(), newState);
                    break;
            }
        }
    }

	/// <summary>
    /// Halts any existing coroutines to immediate state transitions
    /// </summary>
    public void CancelPendingAnimations()
    {
        doHideImmediate = false;

        if (currentCoroutine != null)
        {
            MonoBehaviourProxy.HaltCoroutine(currentCoroutine);
            StopCoroutine(currentCoroutine);
            currentCoroutine = null;
        }
    }

	/// <summary>
    /// Plays a specific animation.
    /// </summary>
    /// <param name="animatorStateReference">The animation to play.</param>
    public void PlayAnimation(AnimatorStateReference animatorStateReference)
    {
        this.gameObject.SetActive(true);

        if (animatorStateReference.nameHash != 0)
        {
            Animator.Play(animatorStateReference.nameHash, 0, 0f);
        }

        //Moving variable tuning to Update() can have a one-frame delay in
        //advancing the animator after setting a state. It can make objects
        //appear in the incorrect spot at the start of an animation.
        Animator.Update(float.Epsilon);

        Widget.Invalidate(true); 
    }

    private void HideImmediateAnim()
	{
		this.doHideImmediate = true;
	}
}
