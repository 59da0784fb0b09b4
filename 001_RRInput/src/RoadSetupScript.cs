using UnityEngine;
using BradaNo.Tools;

/// <summary>
/// This script will set the appropriate references when a prefab like RRRoad01-Node-MedSharpTurn-Left-W45 is dragged into the scene.
/// Further, it will set the road layer and the substance TAG on the road GameObject (named "road").
/// </summary>
[ExecuteInEditMode]
public class RoadSetupScript : MonoBehaviour {

    [SerializeField]
    [Tooltip("This will determine what kind of material is kicked up when something collides with the generated road. It determines what substance TAG is placed on the road at runtime.")]     
    private RoadSubstance roadSubstance; //A selection of substances your bike will kick up as it travels down the road (e.g. dirt, snow, etc.).
    [SerializeField]    //We access this frequently, so cache a reference
    private Transform roadTransform;

    public enum RoadSubstance
    {
        /// <summary>Appropriate for dirt roads</summary>
        Dirty,        
        /// <summary>Appropriate for snow roads</summary>
        Snowy,    
        /// <summary>Appropriate for other roads that should have the Generic road substance UNTIL YOU ADD SPECIFIC SUBSTANCE SCRIPTS TO THE ROAD</summary>
        Clean,      
    }


    /// <summary>
    /// Set working references and global values
    /// </summary>
    [ContextMenu("Validate")]  private void OnValidate(){
        if (roadTransform == null){
            //Assume this is the main component if it's named "road", otherwise manually go find the "road" child.  We need this reference.
            roadTransform = base.name == "road" ? base.transform : base.transform.FindChild("road");
            if (roadTransform == null){ PDLogger.LogErrorFormat(this, "{0} is unable to find the road mesh object. Assign the reference manually or the road layer may be incorrect.", GetType());
                return;
            }
        }
        
        //Tag this road with the proper layers
        RROverseer overseer = RROverseer.GetInstance();
        if (overseer != null){
            roadTransform.gameObject.layer = overseer.GeneralData.RoadLayer;
        }
        
        //update and ensure that TAG scripts are properly attached
        switch (roadSubstance){
            case RoadSubstance.Dirty:
            case RoadSubstance.Clean:
                TAGSubstanceDirtyRoad dirty = roadTransform.GetOrAddComponent<TAGSubstanceDirtyRoad>();
                //Clean up
                RRUtility.UnifiedDestroy(roadTransform.GetComponent<TAGSubstanceSnowyRoad>(), true);
                break;
            case RoadSubstance.Snowy:
                TAGSubstanceSnowyRoad snow = roadTransform.GetOrAddComponent<TAGSubstanceSnowyRoad>();
                //Clean up
                RRUtility.UnifiedDestroy(roadTransform.GetComponent<TAGSubstanceDirtyRoad>(), true);
                break;
            default:
                PDLogger.LogErrorFormat(this, "Unimplemented {0}: {1}", roadSubstance.GetType(), roadSubstance);
                break;
        }   
    }
    //also let's just imply that "reset" is the same as an "on validate" call - nice!
    private void Reset() { OnValidate(); }
    //Synchronize with children
    private void OnTransformChildrenChanged(){   if (Application.isPlaying){ return; }  OnValidate();      }
}
