/*
 * Shows a single tooltip with an arrow beside a UI widget, a box collider or a world point, on the
 * chosen side of it. The three Show overloads fill the shared tempTooltip and pass a copy to
 * ProcessShowRequest. That method shows the tooltip at once, holds the request in queuedTooltip
 * until the current tooltip has faded out, waits for TransitionIntoView to finish, or reverses a
 * fade-out in progress. ActualShow sizes the label and background, places the tooltip and arrow,
 * and starts the fade-in and a clipping reveal that grows from the arrow. HideComplete resets the
 * object and then replays any queued request.
 */
using BradaNo.Tools;
using System;
using UnityEngine;

public partial class GUITooltip : MonoBehaviour, IResetable
{
    /// <summary>
    /// Names the side of the target on which the tooltip appears; the arrow points back toward the
    /// target.
    /// </summary>
    public enum Side
    {
        Top,
        Bottom,
        Left,
        Right
    }

    [SerializeField]
    private UISprite backgroundSprite = null;

    [SerializeField]
    private UISprite arrowSprite = null;

    [SerializeField]
    private UILabel label = null;

    [SerializeField]
    private TweenAlpha fadeTweener = null;

    [SerializeField]
    private TweenClipping tweenClipping = null;

    /// <summary>
    /// Set once by Initialize; backgroundSizeOffset is the background's padding around the label,
    /// measured at that time.
    /// </summary>
    private bool isInitialized = false;
    private Vector2 backgroundSizeOffset;
    /// <summary>
    /// Holds the callback last registered with TransitionIntoView. It is unregistered before each
    /// new request is handled, so at most one registration from this tooltip is pending.
    /// </summary>
    private Action onTransitionComplete;

    public void Show( UIWidget widget, string primaryText, Side side )
    {
        Initialize();

        // Each overload clears the other two targets, because ActualShow uses the collider first,
        // then the widget, and only then worldPosition. For collider and widget targets,
        // worldPosition is recomputed there.
        tempTooltip.worldPosition = Vector3.zero;
        tempTooltip.collider = null;
        tempTooltip.widget = widget;
        tempTooltip.primaryText = primaryText;
        tempTooltip.side = side;

        ProcessShowRequest( tempTooltip );
    }

    public void Show( BoxCollider collider, string primaryText, Side side )
    {
        Initialize();
        
        tempTooltip.worldPosition = Vector3.zero;
        tempTooltip.collider = collider;
        tempTooltip.widget = null;
        tempTooltip.primaryText = primaryText;
        tempTooltip.side = side;

        ProcessShowRequest( tempTooltip );
    }

    public void Show( Vector3 worldPosition, string primaryText, Side side )
    {
        Initialize();
        
        tempTooltip.worldPosition = worldPosition;
        tempTooltip.collider = null;
        tempTooltip.widget = null;
        tempTooltip.primaryText = primaryText;
        tempTooltip.side = side;

        ProcessShowRequest( tempTooltip );
    }

    /// <summary>
    /// With clearQueue false, a pending request is kept so that HideComplete can show it once the
    /// fade-out ends.
    /// </summary>
    public void Hide( bool clearQueue = true )
    {
        if ( clearQueue )
        {
            queuedTooltip = null;
        }

        fadeTweener.onFinished.Clear();
        // Replacing the finished handlers makes HideComplete the only one-shot action at the end
        // of the reverse fade.
        EventDelegate.Add( fadeTweener.onFinished, HideComplete, true );
        fadeTweener.PlayReverse();
    }

    public void Reset()
    {
        fadeTweener.enabled = false;
        tweenClipping.enabled = false;
        gameObject.SetActive( false );
    }

    private void ProcessShowRequest( TooltipState newTooltip )
    {
        // A request with no text is ignored and leaves any queued request unchanged.
        if ( string.IsNullOrEmpty( newTooltip.primaryText ) )
        {
            return;
        }

        bool needsRedraw = RequiresRedraw( newTooltip );
        bool active = gameObject.activeInHierarchy;
        bool hiding = fadeTweener.enabled && fadeTweener.direction == AnimationOrTween.Direction.Reverse;
        bool transitionAlreadyInProgress = TransitionIntoView.IsTransitionActive;
        // This request replaces any earlier queued request and any pending transition callback.
        queuedTooltip = null;
        
        if( onTransitionComplete != null )
        {
            TransitionIntoView.UnregisterOnCompleteCallback( onTransitionComplete );
        }

        // While a transition runs and nothing is visible, the request waits, and the callback
        // calls this method again when the transition completes.
        if ( transitionAlreadyInProgress && !active )
        {
            queuedTooltip = newTooltip;
            onTransitionComplete = () => 
            { 
                if( queuedTooltip != null )
                {
					ProcessShowRequest( queuedTooltip.Value );
                }
			};
            TransitionIntoView.RegisterOnCompleteCallback( onTransitionComplete );
            return;
        }
        else if ( transitionAlreadyInProgress || needsRedraw )
        {
            // A visible tooltip that must change, or any visible tooltip during a transition, is
            // faded out first and the request is queued for HideComplete to run. If it is already
            // fading out, that fade is left to finish.
            if ( active )
            {
                queuedTooltip = newTooltip;

                if ( !hiding )
                {
                    Hide( false );
                }

                return;
            }
        }
        
        // Visible and unchanged: a fade-out in progress is reversed, and clearing onFinished stops
        // HideComplete from deactivating it. A tooltip that is already fading in or fully shown is
        // left alone.
        if ( active )
        {
            if ( hiding )
            {
                fadeTweener.onFinished.Clear();
                fadeTweener.PlayForward();
            }
        }
        else
        {
            // Not visible and no transition running, so the request is drawn now.
            ActualShow( newTooltip );
        }
    }

    private void ActualShow( TooltipState newTooltip )
    {
        currentTooltip = newTooltip;

        // The label is resized below, which can move it, so its position is saved here and
        // restored afterwards.
        Vector3 labelPosition = label.transform.localPosition;
        label.overflowMethod = UILabel.Overflow.ResizeFreely;

        if( currentTooltip.primaryText != label.text )
        {
            label.text = currentTooltip.primaryText;
        }

        // The label is first measured on one line, then wrapped. wrapWidth is 295 minus the
        // horizontal padding. The line count is the printed width divided by wrapWidth, rounded up
        // and capped by label.maxLineCount. The width spreads the text over those lines with 100
        // extra per line, clamped to 200..wrapWidth. Example: padding 20 gives wrapWidth 275; a
        // printed width of 600 gives 3 lines and (600 + 300) / 3 = 300, clamped to 275, with a
        // height of 3 × fontSize.
        const int maxWidth = 295;
        int wrapWidth = Mathf.RoundToInt( maxWidth - backgroundSizeOffset.x );
        int maxLineCount = Mathf.Min( Mathf.CeilToInt( label.printedSize.x / wrapWidth ), label.maxLineCount );
        int labelWidth = Mathf.Clamp( ( int )( ( label.printedSize.x + 100 * maxLineCount ) / maxLineCount ), 200, wrapWidth );
        label.overflowMethod = UILabel.Overflow.ShrinkContent;
        label.width = labelWidth;
        label.height = maxLineCount * label.fontSize;
        label.transform.localPosition = labelPosition;

        int backgroundWidth = label.width + ( int )backgroundSizeOffset.x;
        int backgroundHeight = label.height + ( int )backgroundSizeOffset.y;

        bool needsSwappedResizing = false;

        Quaternion arrowRotation;
        Vector3 tooltipDirection;

        switch ( currentTooltip.side )
        {
            case Side.Top:
                tooltipDirection = -Vector3.up;
                arrowRotation = Quaternion.Euler( 0, 0, 180 );
                break;
            case Side.Bottom:
                tooltipDirection = Vector3.up;
                arrowRotation = Quaternion.identity;
                break;
            case Side.Left:
                tooltipDirection = Vector3.right;
                arrowRotation = Quaternion.Euler( 0, 0, 270 );
                needsSwappedResizing = true;
                break;
            case Side.Right:
                tooltipDirection = -Vector3.right;
                arrowRotation = Quaternion.Euler( 0, 0, 90 );
                needsSwappedResizing = true;
                break;
            default:
                PDLogger.LogErrorFormat( this, "Unimplemented {0}: {1}", currentTooltip.side.GetType(), currentTooltip.side );
                return;
        }

        // Left and Right rotate the background by 90 or 270 degrees, so its width and height are
        // swapped. After the swap, backgroundHeight is always the extent along tooltipDirection.
        if ( needsSwappedResizing )
        {
            int tempSize = backgroundWidth;
            backgroundWidth = backgroundHeight;
            backgroundHeight = tempSize;
        }

        backgroundSprite.width = backgroundWidth;
        backgroundSprite.height = backgroundHeight;
        backgroundSprite.transform.localRotation = arrowRotation;

        if ( currentTooltip.collider != null )
        {
            BoxCollider localCollider = currentTooltip.collider;
            Vector3 localPoint;

            switch ( currentTooltip.side )
            {
                case Side.Top:
                    // A collider target uses the midpoint of the matching face of the box in the
                    // collider's local space, converted to world space below.
                    localPoint = localCollider.center + ( 0.5f * localCollider.size.y ) * Vector3.up;
                    break;
                case Side.Bottom:
                    localPoint = localCollider.center + ( 0.5f * localCollider.size.y ) * Vector3.down;
                    break;
                case Side.Left:
                    localPoint = localCollider.center + ( 0.5f * localCollider.size.x ) * Vector3.left;
                    break;
                case Side.Right:
                    localPoint = localCollider.center + ( 0.5f * localCollider.size.x ) * Vector3.right;
                    break;
                default:
                    PDLogger.LogErrorFormat( this, "Unimplemented {0}: {1}", currentTooltip.side.GetType(), currentTooltip.side );
                    return;
            }

            currentTooltip.worldPosition = localCollider.transform.TransformPoint( localPoint );
        }
        else if ( currentTooltip.widget != null )
        {
            Vector3[] widgetCorners = currentTooltip.widget.worldCorners;

            switch ( currentTooltip.side )
            {
                case Side.Top:
                    // worldCorners run bottom-left, top-left, top-right, bottom-right, so each
                    // case takes the midpoint of the matching edge.
                    currentTooltip.worldPosition = 0.5f * ( widgetCorners[1] + widgetCorners[2] );
                    break;
                case Side.Bottom:
                    currentTooltip.worldPosition = 0.5f * ( widgetCorners[0] + widgetCorners[3] );
                    break;
                case Side.Left:
                    currentTooltip.worldPosition = 0.5f * ( widgetCorners[0] + widgetCorners[1] );
                    break;
                case Side.Right:
                    currentTooltip.worldPosition = 0.5f * ( widgetCorners[2] + widgetCorners[3] );
                    break;
                default:
                    PDLogger.LogErrorFormat( this, "Unimplemented {0}: {1}", currentTooltip.side.GetType(), currentTooltip.side );
                    return;
            }
        }

        // The tooltip is pushed away from the target by half its extent along the direction, plus
        // the arrow height, minus 2. For Top, with a background 60 high and an arrow 20 high, that
        // places it 48 units above the point.
        transform.localPosition = ( transform.parent.InverseTransformPoint( currentTooltip.worldPosition ) - ( 0.5f * backgroundHeight + arrowSprite.height - 2 ) * tooltipDirection );

        // The arrow sits 4 units inside the background edge that faces the target.
        float arrowShift = 0.5f * backgroundHeight - 4;
        arrowSprite.transform.localPosition = arrowShift * tooltipDirection;
        arrowSprite.transform.localRotation = arrowRotation;

        fadeTweener.onFinished.Clear();
        fadeTweener.PlayForward();
        gameObject.SetActive( true );

        tweenClipping.cachedPanel.clipping = UIDrawCall.Clipping.SoftClip;
        tweenClipping.cachedPanel.clipSoftness = Vector2.zero;

        // The clip starts as an arrow-sized square at the arrow end, offset by half the background
        // extent toward it (negative for Top and Right). It grows to the full background plus one
        // arrow height of margin on each side, with z and w back in on-screen width and height.
        Vector4 clippingProperties = new Vector4();
        int arrowHeight = arrowSprite.height;
        int multiplier = currentTooltip.side == Side.Top || currentTooltip.side == Side.Right ? -1 : 1;
        
        clippingProperties.x = ( needsSwappedResizing ? 0.5f * backgroundHeight : 0 ) * multiplier;
        clippingProperties.y = ( needsSwappedResizing ? 0 : 0.5f * backgroundHeight ) * multiplier;
        clippingProperties.z = arrowHeight;
        clippingProperties.w = arrowHeight;
        tweenClipping.from = clippingProperties;

        clippingProperties.x = 0;
        clippingProperties.y = 0;
        clippingProperties.z = ( needsSwappedResizing ? backgroundHeight : backgroundWidth ) + 2 * arrowHeight;
        clippingProperties.w = ( needsSwappedResizing ? backgroundWidth : backgroundHeight ) + 2 * arrowHeight;
        tweenClipping.to = clippingProperties;

        tweenClipping.ResetToBeginning();
        tweenClipping.PlayForward();
    }

    private void Initialize()
    {
        if ( isInitialized )
        {
            return;
        }

        isInitialized = true;

        // The padding is taken from the sizes as laid out in the scene, before any tooltip resizes
        // them.
        backgroundSizeOffset = backgroundSprite.localSize - label.localSize;

        // currentTooltip is seeded from the current state so that the first RequiresRedraw has
        // values to compare against.
        currentTooltip.collider = null;
        currentTooltip.widget = null;
        currentTooltip.worldPosition = transform.position;
        currentTooltip.primaryText = label.text;
        currentTooltip.side = Side.Top;
    }

    private bool RequiresRedraw( TooltipState newTooltip )
    {
        // Any change of target, text or side needs a redraw.
        bool needsRedraw =
            ( newTooltip.collider != currentTooltip.collider ) ||
            ( newTooltip.widget != currentTooltip.widget ) ||
            ( newTooltip.primaryText != currentTooltip.primaryText ) ||
            ( newTooltip.side != currentTooltip.side );

        // Point-only tooltips also redraw when the point moves by a squared distance of 0.05 or
        // more, about 0.22 units. The widget test uses Unity's object-to-bool conversion, so a
        // destroyed widget counts as none.
        needsRedraw |=
            ( newTooltip.collider == null ) &&
            ( !newTooltip.widget ) &&
            ( ( newTooltip.worldPosition - currentTooltip.worldPosition ).sqrMagnitude >= 0.05f );

        return needsRedraw;
    }

    private void HideComplete()
    {
        // The object is deactivated before a queued request is handled, so that request takes the
        // not-visible path.
        Reset();

        if ( queuedTooltip != null )
        {
            ProcessShowRequest( queuedTooltip.Value );
        }
    }

    /// <summary>
    /// Replays a queued request without hiding first.
    /// </summary>
    private void ShowQueuedTooltip()
    {
        if ( queuedTooltip != null )
        {
            ProcessShowRequest( queuedTooltip.Value );
        }
    }
}
