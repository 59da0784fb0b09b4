using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using BradaNo.Tools;
using UnityEngine;

/// <summary>
/// This is a helper class for showing multiple indicators for co-op purposes.
/// See also: CoOpIndicator.cs and WorldspaceIndicator.cs, which are each wrappers around one of these.
/// </summary>
public partial class MultiIndicator : MonoBehaviour
{
    #region Variables

    public enum TexturePriority
    {
        NONE,
        ALLEGIANCE_BASED,
        MISSION_BASED,
        WEAPON_BASED,
        CHARACTER_BASED,
        BOSS,
    }

    #region textures
    [Tooltip("The texture that appears on our indicator(s) if it's above the head of an enemy")]
    public Texture2D defaultEnemyTexture;

    [Tooltip("The texture that appears on our indicator(s) if it's above the head of an ally to the player")]
    public Texture2D defaultAllyTexture;

    [Tooltip("The texture that appears on our indicator(s) if it's above the head of another player, 1st element is player 1, 2nd is player 2, etc")]
    public Texture2D[] defaultPlayerTextures;
    #endregion

    [SerializeField]
    protected List<Transform> indicatorsSeenByEachPlayer;

    //  this transform, when not null, will take the place of our position. This lets us parent this mulitindicator if we want

    private Transform transformForIndicatorsToFollow;
    private float transformToFollowVerticalOffset;

    // Indicator renderer on each of our indicators
    private Renderer[] indicatorRenderers;

    // Local scale before the initial scale multiplier was applied
    private Vector3 unscaledLocalScale;

    private const float MinDistanceFromCameraToScale = 30f;
    private const float IndicatorScaleMultiplier = 0.03f;
    private bool scaleWithDistanceFromCam;

    // Owning player, if any.
    private RRPlayer player;

    // If true, the target icon will spin in circles
    private bool spinInCircles;

    // If we are spinin in circles, we use this value as our speed. We should probably make it public.
    private const float IconSpinSpeed = -300f;

    // Current texture priority. This should probably be public, and the promptscontroller could use it to determine what it wants to show
    private TexturePriority currentTexturePriority = TexturePriority.NONE;

    #endregion

    #region Functions

    public MultiIndicator()
    {
        IndicatorStandardScale = new Vector3(0.7f, 0.7f, 0.7f);
    }

    private void Awake()
    {
        // If not init, disable
        enabled &= IsRRInitialized;
    }

    private void LateUpdate()
    {
        UpdatePositionAndScale();
    }

    #region Initialize

    public bool IsRRInitialized { get; private set; }

    /// <summary>
    /// Initializes the multiindicator. Also sets up markers based on existing players.
    /// </summary>
    /// <param name="player">Player which owns this indicator, or null if shared between players.</param>
    public bool RRInitialize(RRPlayer player, float initialScaleMultiplier = 1f)
    {
        // if this is called successfully and it has already initialized the indicator, return right away
        if (IsRRInitialized)
        {
            return true;
        }

        ReadOnlyCollection<RRPlayer> players = RRGameMode.Current.Players;

        // First, we clean up our indicator if we don't want one that's a child of this object for every player

        //  Sometimes it seems the game thinks we have 4 indicators even when we don't in some missions with more players. This should fix it.

        for (int i = indicatorsSeenByEachPlayer.Count - 1; i >= players.Count; i--)
        {
            Destroy(indicatorsSeenByEachPlayer[i].gameObject);

            indicatorsSeenByEachPlayer.RemoveAt(i);
        }

        //  The destroy command for the above 'game objects' can also set them to null, sometimes. Wwe should alleviate this too

        indicatorsSeenByEachPlayer.RemoveAll(i => i == null);


        // Find renderer of each indicator
        indicatorRenderers = new Renderer[indicatorsSeenByEachPlayer.Count];

        for (var i = 0; i < indicatorsSeenByEachPlayer.Count; i++)
        {
            indicatorRenderers[i] = indicatorsSeenByEachPlayer[i].GetComponent<Renderer>();

            indicatorRenderers[i].enabled = true;
        }

        // Resize the indicator to the scale multiplier
        unscaledLocalScale = transform.localScale;
        transform.localScale *= initialScaleMultiplier;

        // Assign the player firstly, and if they have a visible HUD for playerIndex, enable renderer
        this.player = player;

        if (RRDebug.DisableHUDElements)
        {
            for (var i = 0; i < Mathf.Min(players.Count, indicatorRenderers.Length); i++)
            {
                indicatorRenderers[i].gameObject.SetActive(false);
            }
        }

        //  Finally, we move this multiindicator (or its fellow) to the dynamic objects container, so they will
        //      be destroyed when the level ends

        transform.SetParent(Manager<RRSceneManager>.Instance.DynamicObjectContainer.transform);

        //  Finally, it has been initialized

        enabled = true;

        IsRRInitialized = true;

        return true;
    }

    /// <summary>
    /// Teardown of MultiIndicator for entering the attract screen and exiting a mission.
    /// </summary>
    public bool RRTeardown()
    {
        if (!IsRRInitialized)
        {
            return true;
        }

        ResetToDefaultValues();

        StopAllCoroutines();

        enabled = false;

        IsRRInitialized = false;

        return true;
    }

    private void ResetToDefaultValues()
    {
        SetTransformToFollow(null,0f);

        SetIndicatorTexture(null, TexturePriority.NONE, false, false);

        SetVisible(false);

        transform.localScale = unscaledLocalScale;
        
        UpdatePositionAndScale();
    }

    #endregion

    public TexturePriority CurrentTexturePriority
    {
        get { return currentTexturePriority; }
    }

    #region Update

    
    /// <summary>
    /// This dictates if an indicator(s) should or should not be shown. Is useful for things like mission waypoints 
    /// and vendors.
    /// </summary>
    /// <param name="visible">If true, this will be visible</param>
    public void SetVisible(bool visible)
    {
        visible &= !RRDebug.DisableHUDElements;

        for (var i = 0; i < indicatorRenderers.Length; i++)
        {
            indicatorRenderers[i].enabled = visible;

            //  If this is for the player's indicator, don't show it to him (not including co-op)
            
            if (player != null && player == RRGameMode.Current.Players[i])
            {
                indicatorRenderers[i].enabled = false;
            }
        }
    }

    public void SetVisibleToPlayer(int playerIndex, bool visible)
    {
        visible &= !RRDebug.DisableHUDElements;

        indicatorRenderers[playerIndex].enabled = visible;
    }

    /// <summary>
    /// If there is a transform to follow, then this indicator will follow it (just like if it was parented to it). Transform and offset 
    /// are both needed for this.
    /// </summary>
    /// <param name="transformToFollow">Transform that we want to be following</param>
    /// <param name="verticalPositionOffset">If we need it to always be a certain distance above the transform to follow</param>
    public void SetTransformToFollow (Transform transformToFollow, float verticalPositionOffset)
    {
        transformForIndicatorsToFollow = transformToFollow;

        transformToFollowVerticalOffset = verticalPositionOffset;
    }

    //  This function is used when we want to set the stain up. 
    //      param 1: the texture we want to set the stain to
    //      param 2: the priority of this stain (see function called by this for more info)
    //      param 3: if these indicators should constantly change their visual scale based on distance from the player
    //          (As defined below, we only want to do this for the target indicator, and not for the player indicators)
    //      param 4 (optional): if the icon should spin. This defaults to false.

    public void SetIndicatorTexture(Texture2D newIndicatorTexture, TexturePriority newTexturePriority, bool scaleWithCamDistance, bool shouldSpin = false)
    {
        scaleWithDistanceFromCam = scaleWithCamDistance;

        spinInCircles = shouldSpin;

        currentTexturePriority = newTexturePriority;

        //  Next, we update each indicator such that they show the current texture that they 

        for (var i = 0; i < indicatorRenderers.Length; i++)
        {
            indicatorRenderers[i].material.mainTexture = newIndicatorTexture;

            indicatorRenderers[i].enabled = true;

            //  If this is for the player's indicator, don't show it to him (not including co-op)
            
            if (player != null && player == RRGameMode.Current.Players[i])
            {
                indicatorRenderers[i].enabled = false;
            }
        }
    }
    #endregion

    /// <summary>
    /// Sets the position and rotation of each indicator
    /// </summary>
    private void UpdatePositionAndScale()
    {
        if (transformForIndicatorsToFollow == null)
        {
            return;
        }

        //  Define an object pos here to determine the position of our objec to follow, with the chosen vertical offset.

        Vector3 objPos = transformForIndicatorsToFollow.position + new Vector3(0f, transformToFollowVerticalOffset, 0f);

        //  Following this, determine the position of the Indicator itself, and its serialized scale

        var controllingPlayers = RRGameMode.Current.Players;

        for (var i = 0; i < Mathf.Min(((ICollection<RRPlayer>)controllingPlayers).Count, indicatorRenderers.Length); i++)
        {
            //  If we are here, something is wrong, but to clarify to artists, we wrote the bool anyways.

            if (!indicatorRenderers[i].enabled)
            {
                continue;
            }
            
            //  Start by defining the scale to be the stanard we serialized

            indicatorsSeenByEachPlayer[i].localScale = IndicatorStandardScale;

            //  if our scaleWithCamDistance is true, determine the distance from each individual player's camera

            if (scaleWithDistanceFromCam)
            {
                float dist = Vector3.Distance(objPos, controllingPlayers[i].rrCamera.transform.position);

                // if its past our min distance to begin scaling, allow scaling
                
                if (dist > MinDistanceFromCameraToScale)
                {
                    //  adjusted dist is 0 at the distance where it begins scaling, and grows to 0.9 at 30 meters past this distance

                    float adjustedDist = (dist - MinDistanceFromCameraToScale) * IndicatorScaleMultiplier;

                    //  Multiple the adjusted distance by the serialized starting scale so we know the difference between our scale

                    indicatorsSeenByEachPlayer[i].localScale = (1f + adjustedDist) * IndicatorStandardScale;
                }
            }

            //  After, determine the final position of our object.
            Vector3 pos = objPos;

            //  we also want the indicator to be slightly above the objPos, so we define a new pos, start at objPos, and
            //      add half of our scale.y from above to make indicator start right above the object
            
            pos += (0.5f * indicatorsSeenByEachPlayer[i].localScale.y) * Vector3.up;
            
            //  Now, set the object to this position
            
            indicatorsSeenByEachPlayer[i].position = pos;

            //  Finally, we want to determine if we are spinning and rotating along the ground, or just to see our relevant camera

            if (spinInCircles)
            {
                indicatorsSeenByEachPlayer[i].Rotate(new Vector3(0f, IconSpinSpeed * Time.deltaTime, 0f));
            }
            else
            {
                indicatorsSeenByEachPlayer[i].forward = controllingPlayers[i].rrCamera.transform.forward;
            }
        }
    }

    #endregion
}
