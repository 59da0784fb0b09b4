/*
 * Holds the tuning values, scene references and audio settings for one motorcycle prefab, and
 * other scripts read them to drive the bike. It also changes the bike's renderers at run time.
 * SetupPowerShieldMaterial takes a shared power-shield material from the overseer's general data
 * and inserts it into the body renderer, and also into the first renderer of LOD 1 when an
 * LODGroup exists. Both the LodGroup property and GetCurrentLODGRoup fill one private LODGroup
 * cache on first use, so either can be called first. GetCurrentLODGRoup reports which LOD level
 * has a visible first renderer.
 */
using UnityEngine;
using BradaNo.Tools;
using BradaNo.Tools.Presentation;

public class RRBikeAttributes : MonoBehaviour
{
    #region Public Member Variables

    public enum RiderPose
    {
        SportBike,
        ChopperLowBars,
        ChopperHighBars,

    }

    /// <summary>
    /// Kept private and read only through the Name property, which returns its localized Value.
    /// </summary>
    [SerializeField]
    [PDHeader("Settings")]
    [Tooltip("If this bike becomes selectable, this name will appear in the GUI.")]
    private LocalizedString bikeName;

    [Tooltip("If this bike is selectable in multiplayer, this is the sprite that will be shown in the selection menu")]
    public SpriteReference multiplayerSprite;

    [Tooltip("Stuff like top speed, turning ratio, grip, etc, for when this bike is being used by a player (not AI-controlled).")]
    public PlayerBikeProfile bikeProfileForPlayer;    

    [Tooltip("NOTE: ALSO USED FOR BIKE POWERSHIELD.  Drag and drop our bike's body mesh so it will show up in editor (on OnDrawGizmos) when this bike is assigned to an RRActor.  This has no in-game purpose.")]
    public MeshFilter BodyMeshForGizmoDrawing;

    [Tooltip("How should the rider sit on this bike?  He'll do different poses for diffent motorcycle types.")]
    public RiderPose riderPose;

    [Tooltip("Where the jump jets sit on this bike, relative to the bike.")]
    public Vector3 JumpJetsOffest;

    [Tooltip("We'll multiply the standard front wheelCollider radius by this value. This way a developer can ensure that the size of the wheel meshes matches the size of the wheel colliders. A value of 1 is the standard, obviously.")]
    public float frontWheelColliderRadiusMultiplier = 1;

    [Tooltip("We'll multiply the standard rear wheelCollider radius by this value. This way a developer can ensure that the size of the wheel meshes matches the size of the wheel colliders. A value of 1 is the standard, obviously.")]
    public float rearWheelColliderRadiusMultiplier = 1;

    [Tooltip("Override the RRBike CosmeticLeaningMultiplier. The higher this number is is, the more a player's bike is able to lean (the bike mesh is the only thing rotated here. No actual torque is applied to our actual rigidbody).")]
    [SerializeField]
    public float CosmeticLeaningMultiplierOverride = -1;


    [Tooltip("The position of the rider's pivot, relative to the bike mesh. This will be used to reposition the rider object, in the main bike script.")]
    [PDHeader("References")]
    public Transform riderPivotPosition;

    [Tooltip("The front tire mesh of the bike. Its rotation and yaw is set every frame by the BikeScript.")]
    public Transform frontWheelMesh;

    [Tooltip("The rear tire of mesh of the bike. Its rotation is set every frame by the BikeScript, but its yaw will stay constant.")]
    public Transform rearWheelMesh;

    [Tooltip("The forks and handlebars and front hubcap for the bike. Its yaw is set every frame by the Bikescript.")]
    public Transform handleBarsAndForksMesh;


    [Tooltip("The prefab for the flames that shoot out of the motorcycle.")]
    public ParticleSystem NitroParticlesPrefab;

    [Tooltip("A location for generating the flame particle system, when we use our nitro.")]
    public Transform NitroLocationLeft;

    [Tooltip("A location for generating the flame particle system, when we use our nitro.")]
    public Transform NitroLocationRight;



    [Tooltip("The smoke that comes out of our bike.")]
    public ParticleSystem ExhaustParticlesPrefab;

    [Tooltip("The location and rotation of the exhaust that comes out of our bike.")]
    public Transform ExhaustLocation;


    [Tooltip("The tranform that our headlight prefab will take on when it's instantiated.")]
    public Transform HeadlightLocation;


    [Tooltip("Light that comes on when the bike is braking. IF THERE IS ONLY ONE BRAKE LIGHT ON OUR BIKE, IT SHOULD BE IN THE LEFT POSITION!")]
    public Light brakeLightLeft;


    [Tooltip("Light that comes on when the bike is braking. IF THERE IS ONLY ONE BRAKE LIGHT ON OUR BIKE, IT SHOULD BE IN THE LEFT POSITION!")]
    public Light brakeLightRight;

    public float emissiveLightMin;
    public float emissiveLightMax = 2.5f;
    public float emissiveLightTimer;
    
    [Tooltip("Police lights")]
    public GameObject policeLights;

    [Tooltip("The audio source that represents our bike's motor noise. Note: looping should be TRUE for this audio source.")]
    [PDHeader("Audio")]
    public AudioSource BikeMotorSource;

    [Tooltip("How fast the motorcycle's wheels must spin for maximum pitch and volume")]
    public float RpmForMaxMotorAudioPower = 2600;


    [Tooltip("The pitch of the engine sound when we're not moving at all.")]
    public float MinMotorAudioPitch = 0.35f;

    [Tooltip("The pitch of the engine sound when the wheels are spining as fast as possible. 3 is the maximum value (but you probably shouldn't go that high.)")]
    public float MaxMotorAudioPitch = 1.55f;

    [Tooltip("The volume of the engine sound when we're not moving at all.")]
    public float MinMotorAudioVolume = 0.1f;

    [Tooltip("The volume of the engine sound when its wheels are spinning at RpmForMaxMotorAudioPower.")]
    public float MaxMotorAudioVolume = 0.3f;

    #endregion



    #region Private Member Vars

    /// <summary>
    /// Lazy cache of this GameObject's LODGroup. It stays null if no LODGroup is attached, so every
    /// access then repeats the GetComponent lookup.
    /// </summary>
    private LODGroup lodgroup;
    #endregion



    #region CROSS CLASS REFERENCE VARS

    //We have to save this persistently, to account for the fact that the bike is instantiated after load.
    [System.NonSerialized]
    public RRActor associatedActor;
    #endregion



    public string Name
    {
        get
        {
            return bikeName.Value;
        }
    }

    /// <summary>
    /// Inserts the shield material at slot 1 of each affected renderer, keeping the original slot 0
    /// first and shifting the rest up by one. Each call adds another copy, so calling it twice
    /// leaves two shield entries.
    /// </summary>
    public void SetupPowerShieldMaterial()
    {

        //NOTE: THIS ONLY WORKS ON OUR BIKE BODY RENDERER, AS OF RIGHT NOW, IF OUR LOD GROUP IS SET UP!!

            //save OUR body renderer
            Material powerShieldMaterial = Manager<RROverseer>.Instance.GeneralData.PowerShieldMaterial;
            // Needs both the overseer's shield material and the body mesh reference, or nothing
            // changes and a warning is logged. It also assumes the body mesh has a MeshRenderer
            // with at least one material.
            if (powerShieldMaterial != null && BodyMeshForGizmoDrawing != null)
            {
                MeshRenderer bikeBodyRenderer = BodyMeshForGizmoDrawing.GetComponent<MeshRenderer>();
                // Example: body materials [A, B, C] give a 4-slot array filled as [A, shield, B,
                // C]; the loop copies source index i-1 into slot i for i = 2 and i = 3.
                Material[] materialArray = new Material[bikeBodyRenderer.materials.Length + 1];
                materialArray[0] = bikeBodyRenderer.materials[0];
                materialArray[1] = powerShieldMaterial;
                for (int i = 2; i < materialArray.Length; i++)
                {
                    materialArray[i] = bikeBodyRenderer.materials[i - 1];
                }

                // The whole array has to be assigned back, because Renderer.materials hands back a
                // copy and editing its elements would not reach the renderer.
                bikeBodyRenderer.materials = materialArray;


                // Without an LODGroup only the body renderer gets the shield.
                if (LodGroup == null)
                    return;

                // Index 1 is read directly, so the group must have at least two LOD levels and
                // that level must have at least one renderer.
                LOD[] lods = LodGroup.GetLODs();

                //lod 1 is the medium quality one!
                Renderer mediumQualityBikeRenderer = lods[1].renderers[0];

                if (mediumQualityBikeRenderer == null)
                    return;

                // Same insertion as for the body, applied to the medium-quality renderer's own
                // material list.
                materialArray = new Material[mediumQualityBikeRenderer.materials.Length + 1];
                materialArray[0] = mediumQualityBikeRenderer.materials[0];
                materialArray[1] = powerShieldMaterial;
                for (int i = 2; i < materialArray.Length; i++)
                {
                    materialArray[i] = mediumQualityBikeRenderer.materials[i - 1];
                }

                mediumQualityBikeRenderer.materials = materialArray;

            }

            //selected = material is null, or body mesh reference is null
            else
            {
                Debug.LogWarning("Unable to add powershield material to bike. Either bike body mesh not setup for our bike or our Power shield material not setup on our overseer script", gameObject);
            }
        
        
    }



    #region Public Getters/Setters

    /// <summary>
    /// Returns the cached group, or looks it up and caches it; this is the same field
    /// GetCurrentLODGRoup fills.
    /// </summary>
    public LODGroup LodGroup
    {
        get
        {
            if (lodgroup != null)
                return lodgroup;

            lodgroup = GetComponent<LODGroup>();
            return lodgroup;
        }

    }

    #endregion



    /// <summary>
    /// Get the LOD group that is currently ACTIVE for this character (not the current LOD being rendered--the LOD group that's enabled!)
    /// </summary>
    public int GetCurrentLODGRoup()
    {
        // Repeats the lazy lookup here instead of going through LodGroup, but fills the same
        // cache.
        if (lodgroup == null)
        {
            lodgroup = GetComponent<LODGroup>();
        }

        // A bike with no LODGroup at all is reported as level 0.
        if (lodgroup == null)
            return 0;

        //Are they disabled?
        LOD[] lods = lodgroup.GetLODs();
        // Walks the levels from highest detail (0) upward and returns the first one whose first
        // renderer is visible; only renderer 0 of each level is checked. isVisible is true when
        // any camera renders that renderer.
        for (int i = 0; i < lodgroup.lodCount; i++)
        {
            //There's always only going to be one renderer, even if it has multiple materials on it!  This is bc all models are combined meshes.
            if (lods[i].renderers[0].isVisible)
                return i;
        }

        // Returns -1 when no level's first renderer is visible, such as when the bike is
        // off-screen. Callers must handle this value as well as 0.
        return -1;
    }
}
