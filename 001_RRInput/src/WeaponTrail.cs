using UnityEngine;
using System.Collections.Generic;

///  DESCRIPTION
/// This script handles the 'swish-swish' weapon trail effect
/// 
[RequireComponent(typeof(MeshFilter))]
public class WeaponTrail : MonoBehaviour
{
    ///  MEMBER FIELDS
    #region MemberFields

    #region PublicAndSerializedFields

    [Tooltip("How far the trail extends from the base of our weapon toward its tip")]
    public float weaponLength = 2f;

    private float time = 2f;

    [Tooltip("If this is true, we won't try to manually set the color of our material.")]
    public bool materialIsDistortionEffect = false;

    [Tooltip("The color of our effect, near the base of our weapon.")]
    public Color startColor = Color.white;

    [Tooltip("The color of our effect, near the tip of our weapon.")]
    public Color endColor = new Color(1f, 1f, 1f, 0f);

    #endregion

    #region ConstantAndReadonly

    [Tooltip("Setting this value higher decreases the 'resolution' of our swipe effect. Higher than 0.15 seems to make the effect disappear. I think it's the distancebetween vertices of the swipe mesh")]
    private const float MinDistanceBetweenSegments = 0.09f;

    #endregion

    /// <summary>
    /// The 'timestamp' at the moment we represent, when the trail is drawing
    /// </summary>
    private float now = 0;

    /// <summary>
    /// The collection of sections, already put into place
    /// </summary>
    List<TronTrailSection> sections = new List<TronTrailSection>();

    /// <summary>
    /// A variable that keeps track of the section we are making, the one at the tip of our trail
    /// </summary>
    private TronTrailSection currentSection;

    private Matrix4x4 localSpaceTransform;

    private Mesh mesh;
    
    private Color[] colors;
    private Vector2[] uv;

    // colored material is used by the particle shader
    private Material originalMaterial;

    // change color from the material after we clone it from the sharedMaterial
    private Material coloredMaterial;

    #endregion

    ///  MEMBER METHODS
    #region MemberMethods

    #region UnityEventFunctions
    void Awake()
    {
        
        mesh = GetComponent<MeshFilter>().mesh;
    }

    void OnDestroy()
    {
        if (coloredMaterial != null)
        {
            Destroy(coloredMaterial);
        }
    }
    #endregion
    #region PublicMethods

    // called a frame after instantiation, takes care of all initialization
    // that must be performed after this script has been instantiated
    public void Initialize()
    {
        Awake();
    }

    public void SetTrailSectionLifeTime(float trailTime)
    {
        time = trailTime;
        if (time <= 0)
        {
            ClearTrail();
        }
    }


    public void SetTrailColor(Color color)
    {
        // if this is the first time we are setting the color, clone the material
        if (coloredMaterial == null)
        {
            var renderer = GetComponent<MeshRenderer>();

            // create a new colored material (only happens once)
            originalMaterial = renderer.sharedMaterial;
            coloredMaterial = new Material(originalMaterial);

            // replace the material with the colored one
            renderer.material = coloredMaterial;
        }

        coloredMaterial.name = string.Format("{0} (r{1:0.00}, g{2:0.00}, b{3:0.00})", originalMaterial.name, color.r, color.g, color.b);

        // set the color on the material
        coloredMaterial.SetColor("_TintColor", color);
    }


    public void Itterate(float itterateTime, Vector3 positionOfActorToFollow)
    {
        Vector3 position = transform.position;

        // update the current time

        now = itterateTime;

        if (sections.Count == 0 || (sections[0].point - position).sqrMagnitude > MinDistanceBetweenSegments * MinDistanceBetweenSegments)
        {
            //create a new section
            TronTrailSection section = new TronTrailSection();
            section.point = position;
            section.pointOfActorAtMomentSectionCreated = positionOfActorToFollow;


            //transform.up is the direction the particle trail's going, I think...
            section.upDir = transform.up;
            section.time = now;

            sections.Insert(0, section);
        }
    }
    

    public void UpdateTrailMesh(float currentTime, Vector3 currentPositionOfActorToFollow)
    {
        mesh.Clear();

        while (sections.Count > 0 && currentTime > sections[sections.Count - 1].time + time)
        {
            sections.RemoveAt(sections.Count - 1);
        }

        // if we don't have enough sections (yet) to draw a mesh for our trail, return
        if (sections.Count < 2)
        {
            return;
        }

        // create an array of Vector3 that contains the vertices of our Trail, unsmoothed
        Vector3[] verticesBeforeSmoothing = new Vector3[sections.Count];
        for (int i = 0; i < sections.Count; i++)
        {
            verticesBeforeSmoothing[i] = sections[i].point + (currentPositionOfActorToFollow - sections[i].pointOfActorAtMomentSectionCreated); //this will make our trail follow our sword's actor
        }

        // create the array of vertices that we wish to draw our trail with
        Vector3[] verticesAfterSmoothing = verticesBeforeSmoothing;

        // vertext length
        var vertLen = verticesAfterSmoothing.Length * 2;
        Vector3[] finalVerticesForMesh = new Vector3[vertLen];
        colors = new Color[vertLen];
        uv = new Vector2[vertLen];


        int j = 0;
        for (int i = 0; i < verticesAfterSmoothing.Length; i++)
        {
            j = i;

            // scale the LifeTimeMod based on how old the sections are
            var LifeTimeMod = 0f;
            if (i != 0)
            {
                LifeTimeMod = Mathf.Clamp01((currentTime - sections[j].time) / time);
            }

            finalVerticesForMesh[i * 2 + 0] = transform.InverseTransformPoint(verticesAfterSmoothing[i]);
            finalVerticesForMesh[i * 2 + 1] = transform.InverseTransformPoint(verticesAfterSmoothing[i] + sections[j].upDir * weaponLength);

            uv[i * 2 + 0] = new Vector2(LifeTimeMod, 0);
            uv[i * 2 + 1] = new Vector2(LifeTimeMod, 1);


            //if the material we're using ISN'T a distortion effect, update our current color
            if ( materialIsDistortionEffect == false)
            {
				Color color = Color.Lerp (startColor, endColor, LifeTimeMod);
				colors [i * 2 + 0] = color;
				colors [i * 2 + 1] = color;	
            }
        }
        int vertSmoothedLen = verticesAfterSmoothing.Length;
        int[] triangles = new int[(vertSmoothedLen - 1) * 2 * 3];
        for (int i = 0; i < triangles.Length / 6; i++)
        {
            triangles[i * 6 + 0] = i * 2 + 0;
            triangles[i * 6 + 1] = i * 2 + 1;
            triangles[i * 6 + 2] = i * 2 + 2;

            triangles[i * 6 + 3] = i * 2 + 2;
            triangles[i * 6 + 4] = i * 2 + 1;
            triangles[i * 6 + 5] = i * 2 + 3;
        }

        mesh.vertices = finalVerticesForMesh;

        //if the material we're using ISN'T a distortion effect, set colors
        if ( materialIsDistortionEffect == false)
        {
            mesh.colors = colors;
        }
        mesh.uv = uv;
        mesh.triangles = triangles;
    }

    private Vector3[] SmoothCurve(Vector3[] arrayToMakeIntoACurve, float smoothness)
    {
        int pointsLength = 0;
        int curvedLength = 0;

        if (smoothness < 1.0f)
        {
            smoothness = 1.0f;
        }

        pointsLength = arrayToMakeIntoACurve.Length;

        curvedLength = (pointsLength * Mathf.RoundToInt(smoothness)) - 1;
        List<Vector3> curvedPoints = new List<Vector3>(curvedLength);

        float t = 0.0f;
        for (int pointInTimeOnCurve = 0; pointInTimeOnCurve < curvedLength + 1; pointInTimeOnCurve++)
        {
            t = Mathf.InverseLerp(0, curvedLength, pointInTimeOnCurve);

            List<Vector3> points = new List<Vector3>(arrayToMakeIntoACurve);

            for (int j = pointsLength - 1; j > 0; j--)
            {
                for (int i = 0; i < j; i++)
                {
                    points[i] = (1 - t) * points[i] + t * points[i + 1];
                }
            }

            curvedPoints.Add(points[0]);
        }

        return (curvedPoints.ToArray());
    }


    /// <summary>
    /// Clears the trail's mesh.
    /// </summary>
    public void ClearTrail()
    {
        time = 0;
        if (mesh != null)
        {
            mesh.Clear();
            sections.Clear();
        }
    }

    #endregion
    #region PrivateMethods

    #endregion

    #endregion
}
