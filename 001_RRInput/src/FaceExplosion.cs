using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// On explosion, should fragments inherit this GameObject's properties, components, and children? (This is probably a bad idea unless you absolutely need it)
/// Should the object explode when the script starts. (useful for testing)
/// Should fragments have gravity?
/// Should fragments have collision? (this will give fragments box colliders, useRigidBodies option required)
/// The physics material given to fragments. Only applicable when fragments have collision
/// The linear drag on each fragment.
/// The angular drag on each fragment.
/// Randomness of the explosion. (modulates force applied to each fragment)
/// The angular velocity added from the explosion.
/// Time in seconds that it takes for the fragments to fade/shrink after the kill delay.
/// WARNING: shrinking large amounts of fragments at the same time can cause performance issues for the duration of the shrink.
/// WARNING: fading only supported on the unity 5 standard shader or shaders with possible transparency.
/// If true, the object wont be destroyed when the explosion effect ends, it will just be disabled and you can call Reset() on this component to restore to a pre exploded state. Alternatively, calling explode again will auto reset before exploding, if this setting is on.
/// </summary>
[AddComponentMenu("Effects/Mesh Fragmenter")]
public partial class FaceExplosion : MonoBehaviour
{
#region General Settings

    [Header("General Settings")]
    [Tooltip("(RECOMENDED FOR HIGHER POLY MESHES) Load fragments for explosion in a coroutine at the start of the level so that they are ready for exploding later with minimal performance impact, this however can cause some slowdown for a short time at the start of the level if there are a large amount of objects to preload faces for. Doesnt work the best with skinned meshes as it wont reflect the current state of the object, but maybe thats not an issue for you.")]
    public bool preLoadFragments = true;
    [Tooltip("On explosion, should fragments inherit this GameObject's properties, components, and children? (This is probably a bad idea unless you absolutely need it)")]
    public bool inheritParentsProperties;
    [Tooltip("Should the object explode when the script starts. (useful for testing)")]
    public bool explodeOnAwake;
    [Tooltip("Should fragments have gravity?")]
    public bool fragmentsHaveGravity;
    [Tooltip("Should fragments have collision? (this will give fragments box colliders, useRigidBodies option required)")]
    public bool fragmentsHaveCollision;
    [Tooltip("The physics material given to fragments. Only applicable when fragments have collision")]
    public PhysicMaterial fragmentPhysMat;
    [Tooltip("The linear drag on each fragment.")]
    public float fragmentDrag;
    [Tooltip("The angular drag on each fragment.")]
    public float fragmentAngularDrag;
    [Tooltip("Randomness of the explosion. (modulates force applied to each fragment)")]
    public float explosionRandomness;
    [Tooltip("The angular velocity added from the explosion.")]
    public float fragmentAngularVelocity;
    [Tooltip("Time in seconds that it takes for the fragments to fade/shrink after the kill delay.")]
    public float fragmentLimbo;
    [Tooltip("WARNING: shrinking large amounts of fragments at the same time can cause performance issues for the duration of the shrink.")]
    public bool fragmentsShrinkInLimbo;
    [Tooltip("WARNING: fading only supported on the unity 5 standard shader or shaders with possible transparency.")]
    public bool fragmentsFadeInLimbo;
    [Tooltip("If true, the object wont be destroyed when the explosion effect ends, it will just be disabled and you can call Reset() on this component to restore to a pre exploded state. Alternatively, calling explode again will auto reset before exploding, if this setting is on.")]
    public bool resusable;
    [HideInInspector, NonSerialized]
    public bool isSkinnedMesh, shouldExplode, canExplode, facesProcessed;
    [HideInInspector, NonSerialized]
    public Mesh eMesh;
    MaterialInfo[] matInfos;
    Material[] mats;
    SkinnedMeshRenderer skinnedMesh;
    FragmentManager fragmentManager;
    [NonSerialized, HideInInspector]
    public Fragment[] fragments;

#endregion

#region Fragment Settings

    [Header("Fragment Settings")]
    [Tooltip("If false, will use simple physics to animate fragments rather than using rigid bodies which can be expensive, but usually not much if collision is not being used. This option is REQUIRED to use fragment collision.")]
    public bool useRigidBodies = true;
    [Tooltip("Mass of a single fragment")]
    public float fragmentMass = 0.05f;

#endregion

#region Explosion Settings

    [Header("Explosion Settings")]
    [Tooltip("The force to expell fragments with, can also be negative for implosions.")]
    public float explosionForce = 5;
    [Tooltip("The added upwards force when exploding fragments.")]
    public float upExplosionForce = 1;

#endregion

#region Lifetime Settings

    [Header("Lifetime Settings")]
    [Tooltip("Time in seconds before the fragments start to shrink/fade. (use this as lifetime of fragments if shrink/fade are left off)")]
    public float fragmentKillDelay = 5;

#endregion

#region Debug Settings
    bool logdebug = true;

#endregion

    // Use this for initialization
    void Start()
    {
        if (gameObject.GetComponent<SkinnedMeshRenderer>())
        {
            eMesh = new Mesh();
            isSkinnedMesh = true;
            skinnedMesh = gameObject.GetComponent<SkinnedMeshRenderer>();

        }
        else if (gameObject.GetComponent<MeshRenderer>() && gameObject.GetComponent<MeshFilter>())
        {
            eMesh = gameObject.GetComponent<MeshFilter>().sharedMesh;
        }
        else
        {
            if (logdebug)
            {
                UnityEngine.Debug.LogError("The face explosion script requires either a mesh filter/mesh renderer combo or a skinned mesh renderer to be attached to the game object with the script in order to work.");
            }
            return;
        }
        LoadMaterials();
        if (preLoadFragments)
        {
            LoadFragments(true);
        }
        if (explodeOnAwake)
        {
            Explode();
        }
    }

    private void LoadMaterials()
    {
        mats = GetComponent<Renderer>().sharedMaterials;
        matInfos = new MaterialInfo[mats.Length];
        if (fragmentsFadeInLimbo)
        {
            for (int i = 0; i < mats.Length; i++)
            {
                mats[i] = Instantiate(mats[i]);

                // Sets the alpha mode to the transparent rendering type
                mats[i].SetFloat("_Mode", 2);
                mats[i].SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
                mats[i].SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                mats[i].SetInt("_ZWrite", 0);
                mats[i].DisableKeyword("_ALPHATEST_ON");
                mats[i].EnableKeyword("_ALPHABLEND_ON");
                mats[i].DisableKeyword("_ALPHAPREMULTIPLY_ON");
                mats[i].renderQueue = 3000;
            }
        }
        for (int i = 0; i < mats.Length; i++)
        {
            matInfos[i] = new MaterialInfo() { mat = mats[i], startColor = mats[i].color };
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (shouldExplode && canExplode)
        {
            ExplodeFaces();
        }
    }

    /// <summary>
    /// Explodes the mesh with fragements, properties can be cutomized in the inspector.
    /// 
    /// Important because calculations must be done to generate fragment meshes
    /// If you do not want to wait for fragment meshes to be generated when you explode,
    /// Use the preLoadFragments setting on the script to generate fragments at the start.
    /// </summary>
    public void Explode()
    {
        if (!preLoadFragments)
        {
            LoadFragments();
        }
        shouldExplode = true;
    }

    void ExplodeFaces()
    {
        shouldExplode = false;
        canExplode = false;
        if (isSkinnedMesh && !preLoadFragments)
        {
            facesProcessed = false;
        }
        fragmentManager.transform.position = transform.position;
        fragmentManager.transform.rotation = transform.rotation;
        if (!skinnedMesh)
        {
            fragmentManager.transform.localScale = transform.lossyScale;
        }
        else
        {
            fragmentManager.transform.localScale = Vector3.one;
        }
        fragmentManager.gameObject.SetActive(true);

        foreach (Fragment fragment in fragments)
        {
            float eF = explosionForce + UnityEngine.Random.Range(-explosionRandomness, explosionRandomness), upForce = upExplosionForce * UnityEngine.Random.Range(0.75f, 1.25f);

            if (OnExplodeForce != null)
            {
                OnExplodeForce(ref fragment.velocity, ref fragment.angularVelocity, fragment.renderer.bounds.center, transform.position, fragment, gameObject);
            }

            fragment.velocity += ((fragment.renderer.bounds.center) - transform.position).normalized * eF;
            fragment.velocity.y += upForce;
            fragment.angularVelocity += new Vector3(modAngularVelocity(), modAngularVelocity(), modAngularVelocity());
            if (!useRigidBodies)
            {
                fragment.velocity *= Time.fixedDeltaTime;
                fragment.angularVelocity *= Time.fixedDeltaTime;
            }
            else
            {
                fragment.rb.velocity = fragment.velocity;
                fragment.rb.angularVelocity = fragment.angularVelocity;
            }
        }
        fragmentManager.StartExplode();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Creates fragment meshes based on triangles in the original mesh.
    /// </summary>
    public void LoadFragments(bool async = false)
    {
        if (facesProcessed)
        {
            return;
        }
        StartCoroutine(LoadFaces(async));
    }

    IEnumerator LoadFaces(bool async = false)
    {
        facesProcessed = true;
        async = false;

        #region clean

        if (fragmentManager)
        {
            Destroy(fragmentManager.gameObject);
        }

        if (isSkinnedMesh)
        {
            skinnedMesh.BakeMesh(eMesh);
        }

        #endregion

        #region sort

        //fragments and fragmentmanager
        GameObject fgmnt = new GameObject();
        fgmnt.name = name + " Fragments";
        fgmnt.SetActive(false);
        fragmentManager = fgmnt.AddComponent<FragmentManager>();
        fragmentManager.FE = this;

        #endregion

        #region caching

        //cache bunch of important stuff       
        int[] tris = eMesh.triangles;
        Vector3[] verts = eMesh.vertices;          
        Vector3[] normals = eMesh.normals;
        Vector2[] uvs = eMesh.uv;
        Vector2[] uv2 = eMesh.uv2;
        Vector2[] uv3 = eMesh.uv3;
        Vector2[] uv4 = eMesh.uv4;
        int inc = 50;
        fragments = new Fragment[tris.Length / inc];

        #endregion

        #region create

        int stepper = 0;
        for (int i = 0; i < eMesh.triangles.Length; i += inc)
        {
            if (stepper >= fragments.Length)
            {
                break;
            }

            if (async)
            {
                if (i % 4 == 0)
                {
                    yield return null;
                }
            }
            
            Fragment fragment = fragments[stepper] = new Fragment();
            Mesh fmesh = new Mesh();


            //get the relevant indices
            int t1 = tris[i];
            int t2 = tris[i + 1];
            int t3 = tris[i + 2];

            Vector3[] fVerts = new Vector3[]
            {
                verts[t1],
                verts[t2],
                verts[t3],
            };

            Vector3[] fNormals = new Vector3[]
            {
                normals[t1],
                normals[t2],
                normals[t3]
            };

            Vector2[] fUVs = new Vector2[3];
            Vector2[] fUV2s = new Vector2[3];
            Vector2[] fUV3s = new Vector2[3];
            Vector2[] fUV4s = new Vector2[3];

            if (uvs.Length > 0)
            {
                fUVs = new Vector2[]
                {
                    uvs[t1],
                    uvs[t2],
                    uvs[t3],
                };
            }

            if (uv2.Length > 0)
            {
                fUV2s = new Vector2[]
                {
                    uv2[t1],
                    uv2[t2],
                    uv2[t3],
                };
            }

            if (uv3.Length > 0)
            {
                fUV3s = new Vector2[]
                {
                    uv3[t1],
                    uv3[t2],
                    uv3[t3],
                };
            }

            if (uv4.Length > 0)
            {
                fUV4s = new Vector2[]
                {
                    uv4[t1],
                    uv4[t2],
                    uv4[t3],
                };
            }

            int[] fTris = new int[]
            {
                0, 1, 2
            };

            fmesh.vertices = fVerts;
            fmesh.triangles = fTris;
            fmesh.normals = fNormals;
            fmesh.uv = fUVs;
            fmesh.uv2 = fUV2s;
            fmesh.uv3 = fUV3s;
            fmesh.uv4 = fUV4s;
            fmesh.RecalculateBounds();
            
            
            GameObject fragg = null;
            Rigidbody rbb = null;   //RB id start as null
            
            //actual creation
            if (inheritParentsProperties)
            {
                fragg = Instantiate(gameObject);
                if (isSkinnedMesh)
                {
                    Destroy(fragg.GetComponent<SkinnedMeshRenderer>());

                    MeshFilter mf = fragg.AddComponent<MeshFilter>();
                    mf.sharedMesh = fmesh;
                    MeshRenderer mr = fragg.AddComponent<MeshRenderer>();
                    mr.sharedMaterials = mats;

                    fragment.meshFilter = mf;
                    fragment.renderer = mr;
                }
                else
                {
                    MeshRenderer mr = fragg.GetComponent<MeshRenderer>();
                    mr.sharedMaterials = mats;
                    MeshFilter mf = fragg.GetComponent<MeshFilter>();
                    mf.sharedMesh = fmesh;

                    fragment.meshFilter = mf;
                    fragment.renderer = mr;
                }

                Collider[] colliders = fragg.GetComponents<Collider>();
                foreach (Collider coll in colliders)
                {
                    Destroy(coll);
                }
            }
            else
            {
                fragg = new GameObject();
                MeshFilter mf = fragg.AddComponent<MeshFilter>();
                mf.sharedMesh = fmesh;
                MeshRenderer mr = fragg.AddComponent<MeshRenderer>();
                mr.sharedMaterials = mats;

                fragment.meshFilter = mf;
                fragment.renderer = mr;
            }
            fragment.transform = fragg.transform;

            fragg.transform.SetParent(fgmnt.transform, false);
            fragg.name = "fragment";
            //assemble collider
            if (fragmentsHaveCollision)
            {
                BoxCollider collider = fragg.AddComponent<BoxCollider>();
                collider.sharedMaterial = fragmentPhysMat;
                Vector3 size = collider.size;
                //prevents bugginess from physic settings dependant limits on collider size, check the unity docs on box colliders for example
                if (size.x < .01f)
                    size.x = .01f;
                if (size.y < .01f)
                    size.y = .01f;
                if (size.z < .01f)
                    size.z = .01f;
                collider.size = size;
            }

            //physics setup
            if (useRigidBodies)
            {
                if (!fragg.GetComponent<Rigidbody>())
                {
                    rbb = fragg.AddComponent<Rigidbody>();
                }
                else
                {
                    rbb = fragg.GetComponent<Rigidbody>();
                }
            }
            if (rbb)
            {
                if (!fragmentsHaveCollision)
                {
                    rbb.centerOfMass = fragment.transform.InverseTransformPoint(fmesh.bounds.center);
                }
                rbb.mass = fragmentMass;
                rbb.drag = fragmentDrag;
                rbb.angularDrag = fragmentAngularDrag;
                rbb.maxAngularVelocity = 999f;
                rbb.useGravity = fragmentsHaveGravity;

                fragment.rb = rbb;
            }

            stepper++;
        }

        #endregion

        canExplode = true;
    }


    //modulate angular velocity at explosion time or before explosion
    float modAngularVelocity()
    {
        int rando = UnityEngine.Random.Range(0, 2);
        if (rando == 0)
        {
            return fragmentAngularVelocity * UnityEngine.Random.Range(0.75f, 1.25f);
        }
        else
        {
            return -fragmentAngularVelocity * UnityEngine.Random.Range(0.75f, 1.25f);
        }
    }

    /// <summary>
    /// Resets the effect to pristine, available for use again.
    /// Also resets the target object to enable.
    /// </summary>
    public void Reset()
    {
        gameObject.SetActive(true);
        if (fragmentManager && !canExplode)
        {
            fragmentManager.Reset();
            fragmentManager.gameObject.SetActive(false);
            foreach (Fragment fragment in fragments)
            {
                if (useRigidBodies)
                {
                    fragment.rb.velocity = Vector3.zero;
                    fragment.rb.angularVelocity = Vector3.zero;
                }
                else
                {
                    fragment.velocity = Vector3.zero;
                    fragment.angularVelocity = Vector3.zero;
                }
                fragment.transform.localPosition = Vector3.zero;
                fragment.transform.localRotation = Quaternion.identity;
                fragment.transform.localScale = Vector3.one;
            }
            canExplode = true;
        }
    }

    public void ClearFragments()
    {
        Destroy(fragmentManager.gameObject);
        fragmentManager = null;
        fragments = null;
        facesProcessed = false;
        canExplode = false;
        shouldExplode = false;
    }

    private class MaterialInfo
    {
        public Material mat;
        public Color startColor;
    }

    public partial class Fragment
    {
        public Renderer renderer;
        public MeshFilter meshFilter;
        public Rigidbody rb;
        public Material mat;
        public Transform transform;
    }

    private partial class FragmentManager : MonoBehaviour
    {
        internal FaceExplosion FE;
        float drag, angularDrag;
        bool applyForces;

        internal void Reset()
        {
            StopAllCoroutines();
            applyForces = false;
        }

        internal void StartExplode()
        {
            BeforeExplode();
            StartCoroutine(KillCo());
        }

        private void BeforeExplode()
        {
            drag = Mathf.Clamp01(1 - (FE.fragmentDrag * Time.fixedDeltaTime));
            angularDrag = Mathf.Clamp01(1 - (FE.fragmentAngularDrag * Time.fixedDeltaTime));
            gravity = FE.fragmentsHaveGravity ? Physics.gravity * Time.fixedDeltaTime * Time.fixedDeltaTime : Vector3.zero;
            applyForces = true;
            foreach (MaterialInfo mat in FE.matInfos)
            {
                float a = mat.startColor.a;
                mat.startColor = mat.mat.color;
                mat.startColor.a = a;
                mat.mat.color = mat.startColor;
            }
        }

        void FixedUpdate()
        {
            if (!FE.useRigidBodies)
            {
                if (applyForces)
                {
                    foreach (Fragment fragment in FE.fragments)
                    {
                        fragment.transform.position += fragment.velocity;
                        fragment.transform.rotation *= Quaternion.Euler(fragment.angularVelocity);

                        fragment.velocity *= drag;
                        fragment.velocity += gravity;
                        fragment.angularVelocity *= angularDrag;
                    }
                }
            }
        }

        IEnumerator KillCo()
        {
            yield return new WaitForSeconds(FE.fragmentKillDelay);

            if (FE.fragmentsShrinkInLimbo || FE.fragmentsFadeInLimbo)
            {
                float t = 0;
                float sp;
                Vector3 startScale = FE.fragments[0].transform.localScale;
                while (t < 1)
                {
                    sp = Mathf.Lerp(1, 0, t);
                    if (FE.fragmentsShrinkInLimbo)
                    {
                        Vector3 s = startScale * sp;
                        foreach (Fragment fragment in FE.fragments)
                        {
                            fragment.transform.localScale = s;
                        }
                    }
                    if (FE.fragmentsFadeInLimbo)
                    {
                        foreach (MaterialInfo mat in FE.matInfos)
                        {
                            Color c = mat.startColor;
                            if (sp < c.a)
                            {
                                c.a *= sp;
                                mat.mat.color = c;
                            }
                        }
                    }

                    t += Time.deltaTime / FE.fragmentLimbo;
                    yield return null;
                }
            }
            else
            {
                yield return new WaitForSeconds(FE.fragmentLimbo);
            }

            applyForces = false;

            if (FE.resusable == true)
            {
                gameObject.SetActive(false);
            }
            else
            {
                Destroy(gameObject);
                Destroy(FE.gameObject);
            }
        }
    }
}
