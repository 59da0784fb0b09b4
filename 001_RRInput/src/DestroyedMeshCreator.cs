using Exploder;
using Exploder.MeshCutter;
using BradaNo.Tools;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using UnityEngine;

/// <summary>
/// This class pre-cuts the meshes of destroyable objects so they can be spawned in pieces when those objects are destroyed.
/// The process is:
/// 1) Obects register with DestroyMeshOnImpact, it takes a snapshot of its current mesh, adds it to a list, and caches it in an inner class, once
/// the scene is loaded.
///2)  This class takes each cached list of meshes, and breaks those up.  There's a setting in the inspector that we use to get a threshold
/// on how long each mesh break-up can be without pausing the game.
///3) Once those break-ups are done, we store them in a dictionary of brokendMeshContainers.
///4) When an object is destroyed, they reference this dictionary to get the broken mesh and then spawn
/// </summary>
public partial class DestroyedMeshCreator : MonoBehaviour
{
	#region public properties/fields
	/// <summary>
	/// EFFECTS:	Gets the instance.
	/// </summary>
	/// <value>
	/// The instance.
	/// </value>
	public static DestroyedMeshCreator Instance { get; private set; }

	public bool IsCuttingComplete { get; private set; }
	#endregion

	#region editor assigned fields
	[SerializeField] private LayerMask pieceOfMeshLayer;
	[SerializeField] private PhysicMaterial physicsMaterial;
    [SerializeField] private bool SplitMeshIslands;
	[SerializeField] private bool DontUseTag;
    /// <summary>
    /// This is the maximum amount of time we want the creation of each destroyed mesh to last.  We want to keep this
    /// value low to prevent the software from appearing to freeze for the user.  
    /// </summary>
    [SerializeField] private float FrameBudget = 15f;
	#endregion

	#region private fields
	const int NumCopiesToPrecache = 4;
	const int MaxCopies = 4;
	const int TargetFragments = 3;

	///<summary>A list of destroyed meshes that exist in the scene.  This keeps them nicely grouped.</summary>
	GameObject destroyedMeshesContainer;

	Dictionary<Mesh, GameObjectPool<DestroyedMesh>> destroyedMeshDictionary = new Dictionary<Mesh, GameObjectPool<DestroyedMesh>>();

	Dictionary<Mesh, DestroyMeshOnImpact.DestroyableMeshData> queuedMeshdata = new Dictionary<Mesh, DestroyMeshOnImpact.DestroyableMeshData>();

	MeshCutter cutter;

	int poolIdx;

	GameObject currentGameObjectWeAreProcessing;
	#endregion

	#region public methods
	///<summary>Method to request a reference to a destoyed mesh that is already cached.</summary>
	public DestroyedMesh GetDestroyedMeshContainer (Mesh originalMesh) {
		if (!destroyedMeshDictionary.ContainsKey(originalMesh)) {
			PDLogger.LogWarning(this, "An object has asked for a destroyed mesh that doesn't exist.");

			return null;
		}

		return destroyedMeshDictionary[originalMesh].GetFree();
	}

	///<summary>Method to request a destroyed mesh to be returned back to where it came for future reuse.</summary>
	public void ReturnDestroyedMeshContainer (Mesh originalMesh, DestroyedMesh meshContainer) {
		if (!destroyedMeshDictionary.ContainsKey(originalMesh)) {
			PDLogger.LogWarning(meshContainer, "An object is attempting to return a destroyed mesh to the wrong pool.");

			return;
		}

		destroyedMeshDictionary[originalMesh].Recycle(ref meshContainer);

	}	
	#endregion

	#region MonoBehaviour methods
	void Awake () {
		if (Instance == null) {
			Instance = this;
		} else {
			this.gameObject.SetActive(false);

			PDLogger.LogWarning(this, "Setup-Your scene has multiple DestroyedMeshCreator! You should only have one!");

			RRUtility.ErrorPause();
		}
	}

	void Start () {
		if (RRDebug.DisableObjectCutup) {
			UnityEngine.Debug.LogWarning("Object cutup disabled due to debug setting.");

			IsCuttingComplete = true;

			return;
		}

		destroyedMeshesContainer = Manager<RRSceneManager>.Instance.DynamicObjectContainer.AddNewChild("Destroyed Meshes Container");

		islands = new List<CutMesh>();

		newFragments = new HashSet<CutMesh>();

		meshToRemove = new HashSet<CutMesh>();

		meshSet 	= new HashSet<CutMesh>();

		cutter 		        = new MeshCutter();
		cutter.Init(512, 512);

        if (DontUseTag)
        {
            gameObject.AddComponent<Explodable>();
        }
        else
        {
            gameObject.tag = "Exploder";
        }

        ReadOnlyCollection<DestroyMeshOnImpact> dmoiInstances = DestroyMeshOnImpact.Instances;
        for (int i = 0; i < dmoiInstances.Count; i++)
        {
            // build mesh array of all the meshes to be destroyed by this object
            dmoiInstances[i].BuildMeshArray();

            ReadOnlyCollection<DestroyMeshOnImpact.DestroyableMeshData> meshes = dmoiInstances[i].DestroyableMeshes;
            for (int meshIdx = 0; meshIdx < meshes.Count; meshIdx++)
            {
                DestroyMeshOnImpact.DestroyableMeshData mesh = meshes[meshIdx];

                // if this mesh has already been queued to be cut, ignore it
                if (!queuedMeshdata.ContainsKey(mesh.mesh))
                {
                    queuedMeshdata[mesh.mesh] = mesh;
                }
            }           
        }

        StartCoroutine(CutUpAllGameObjects());
    }

    void OnDestroy () {
		if (Instance == this) {
			Instance = null;
		}
	}
	#endregion

	#region private methods
    /// <summary> Enumerates the construction of our cut-up mesh for each destroyable object. </summary>
    /// <returns>An enumerator that allows foreach to be used to query the items returned by the CutUpAllGameObjects method of this script.</returns>
	IEnumerator CutUpAllGameObjects()
	{
        foreach (KeyValuePair<Mesh, DestroyMeshOnImpact.DestroyableMeshData> kvp in queuedMeshdata)
        {
            DestroyMeshOnImpact.DestroyableMeshData meshData = kvp.Value;
            Mesh originalMesh = meshData.mesh;
            currentGameObjectWeAreProcessing = meshData.gameObject;

            if (!Preprocess())
            {
                continue;
            }

            // Create a container in the scene to hold our cut-up meshes
            string containerName = "Destroyed Mesh - " + meshData.gameObject.name;
            GameObject meshContainerObject = destroyedMeshesContainer.AddNewChild(containerName);
            DestroyedMesh meshContainer = meshContainerObject.AddComponent<DestroyedMesh>();

            long cuttingTime;
            bool isDone = ProcessCutter(out cuttingTime);
            while (!isDone)
            {
                yield return true;
                isDone = ProcessCutter(out cuttingTime);
            }

            //Prepare this class to find islands
            poolIdx = 0;
            postList = new List<CutMesh>(meshSet);
            islands = new List<CutMesh>(meshSet.Count);
            
            //Keep finding islands until told to stop by a call to the next frame because we're over frame budget.
            bool foundIslandsAll = IsolateMeshIslands(ref cuttingTime);
            while (!foundIslandsAll)
            {
                yield return true;
                foundIslandsAll = IsolateMeshIslands(ref cuttingTime);
            }

            //Add the mesh to the container
            AddNewPiecesOfMeshToContainer(meshContainer, meshData, postList);
            destroyedMeshDictionary[originalMesh]
                = new GameObjectPool<DestroyedMesh>(meshContainer, meshData.startingObjectPoolSize, meshData.maxObjectPoolSize);
        }

        queuedMeshdata.Clear();

		IsCuttingComplete = true;
	}

	void AddNewPiecesOfMeshToContainer(DestroyedMesh destroyedMesh,
        DestroyMeshOnImpact.DestroyableMeshData originalMeshData,
        IList<CutMesh> cutMeshes)
	{
        for (int i = 0; i < cutMeshes.Count; i++)
        {
            CutMesh cutPieceOfMesh = cutMeshes[i];
            string pieceOfMeshName = string.Format("Mesh Piece - {0} {1}", originalMeshData.mesh.name, i);
            cutPieceOfMesh.mesh.name = pieceOfMeshName;

            //Create the new game object, shove the mesh in it, and hand it off to the destroyedMesh container to be glorified by physical actions.
            GameObject objectWithPartOfMesh = destroyedMesh.gameObject.AddNewChild(pieceOfMeshName);
            DestroyedMeshPiece meshPieceScript = objectWithPartOfMesh.AddComponent<DestroyedMeshPiece>();

            meshPieceScript.Initialize(originalMeshData, cutPieceOfMesh.mesh, cutPieceOfMesh.material, pieceOfMeshLayer, physicsMaterial);

            destroyedMesh.Pieces.Add(meshPieceScript);

            TAGSubstance substanceComponentOfOriginalDestroyedObject = originalMeshData.gameObject.GetComponent<TAGSubstance>();

            //If we don't see it, then we check the children for it.  This is common.
            if (substanceComponentOfOriginalDestroyedObject == null)
            {
                substanceComponentOfOriginalDestroyedObject = originalMeshData.gameObject.GetComponentInChildren<TAGSubstance>();
            }

            if (substanceComponentOfOriginalDestroyedObject != null)
            {
                //copy the component
                objectWithPartOfMesh.AddComponent(substanceComponentOfOriginalDestroyedObject.GetType());
            }
        }

    }

    private List<DestroyedMeshCreator.CutMesh> GetMeshList()
    {
		var    meshes   = new List<CutMesh>();
		var   go   	    = currentGameObjectWeAreProcessing;

		var d 	    	= GetMeshData(go);
		var count  		= d.Count;
		for (int n = 0; n < count; n++) {
			var   m  = d[n];
			var center = m.centroid;
			var 	 dist = 1.0f;
			meshes.Add(new CutMesh() {
				mesh 			 = m.sharedMesh,
				material 		 = m.sharedMaterial,
				centroid		 = m.gameObject.transform.InverseTransformPoint(center),
				vertices 		 = m.sharedMesh.vertexCount,
				transform 		 = m.gameObject.transform,
                parent           = m.gameObject.transform.parent,
                position         = m.gameObject.transform.position,
                rotation         = m.gameObject.transform.rotation,
                localScale       = m.gameObject.transform.localScale,
                distance 	     = dist, 
				level 	  		 = 5, 
				original  		 = m.parentObject, 
				skinnedOriginal  = m.skinnedBakeOriginal,
				option 			 = go.GetComponent<ExploderOption>()
			});
		}

		if (meshes.Count == 0) {
			return meshes;
		}

		//Sort the meshes by level
		// this makes sure that the largest meshes have fewer fragmetns
		meshes.Sort(CompareByLevel);
		//Remove extra cuts on deeper meshes
		if (meshes.Count > TargetFragments) {
			meshes.RemoveRange(2, meshes.Count - TargetFragments);
		}

		//Count the number of meshes we have, to determine mesh level distribution. This will determine how many cuts each mesh will have to balance vertex counts for faster processing
		var maxLevel 	= meshes[meshes.Count - 1].level;
		var 		sum 		= 0;
		var meshCount 		= meshes.Count;
		var 	  levels  	= new int[maxLevel + 1];

		//initialize levels
		for (int i = 0; i < meshes.Count; i++) {
			var m = meshes[i];
			levels[m.level]++;
		}

		//Calculate cut count per mesh
		for (int i = 0; i < meshCount; i++) {
			var mesh = meshes[i];
			var f = 5;
			mesh.fragments = f;
			sum += f;
			meshes[i] = mesh;

			if (sum >= TargetFragments) {
				//clamp number of fragments
				mesh.fragments -= sum - TargetFragments;
				sum -= sum - TargetFragments;
				meshes[i] = mesh;
				break;
			}
		}
        
		return meshes;
	}

	bool Preprocess () {
		var meshes = GetMeshList();

        if (meshes.Count == 0)
        {
			return false;
		}

		//Prepare meshes for processing
		newFragments.Clear();

		meshToRemove.Clear();

		meshSet = new HashSet<CutMesh>(meshes);

		return true;
	}

    bool ProcessCutter (out long cuttingTime) {
		var watch 		= new Stopwatch();
		watch.Start();
		bool shouldContinue = true;
		bool isEscape 		= false;
		int whileLoopIterations = 0;

		while (shouldContinue) {
			whileLoopIterations++;
			if (whileLoopIterations > 3) {
				break;
			}

			var count = meshSet.Count;

			newFragments.Clear();

			meshToRemove.Clear();

			shouldContinue = false;

            foreach (var item in meshSet)
            {
				var                  position 	   = UnityEngine.Random.insideUnitSphere;
				var                  plane    	   = new Exploder.MeshCutter.Math.Plane(position, item.transform.TransformPoint(item.centroid));
				bool generateCrossSection = true;
				Color crossSectionVertexColor = Color.white;
				Vector4 crossSectionUV = new Vector4(0f, 0f, 1f, 1f);
				if(item.option)
				{
					generateCrossSection = item.option.Plane2D == false;
					crossSectionVertexColor = item.option.CrossSectionVertexColor;
					crossSectionUV = item.option.CrossSectionUV;
				}

                List<CutterMesh> list = null;

				cutter.Cut(item.mesh, item.transform, plane, generateCrossSection, ref list, crossSectionVertexColor, crossSectionUV);

				shouldContinue = true;

				if (list != null) {
					//map cutter mesh list to compound list
					for (int q = 0; q < list.Count; q++) {
						var m 		= list[q];
						newFragments.Add(new CutMesh() {
							mesh 			 = m.mesh,
							centroid		 = m.centroid,
							material  		 = item.material,
							vertices 		 = item.vertices,
							transform		 = item.transform,
							distance  		 = item.distance,
							level 	  		 = item.level,
							fragments 		 = item.fragments,
							original  		 = item.original,
							skinnedOriginal  = item.skinnedOriginal,
							parent           = item.transform.parent,
							position         = item.transform.position,
							rotation         = item.transform.rotation,
							localScale       = item.transform.localScale,
							option 			 = item.option
						});
					}

					meshToRemove.Add(item);

					if (count + newFragments.Count - meshToRemove.Count >= 3) {
						meshSet.ExceptWith(meshToRemove);
						meshSet.UnionWith(newFragments);
						cuttingTime = watch.ElapsedMilliseconds;

						return true;
					}

					if (watch.ElapsedMilliseconds > FrameBudget) {
						isEscape = true;

						break;
					}
				}
            }

            meshSet.ExceptWith(meshToRemove);

            meshSet.UnionWith(newFragments);

            if (isEscape) {
                break;
            }
        }

        cuttingTime = watch.ElapsedMilliseconds;

		if (!isEscape) {
			return true;
		}

		return false;
	}

	bool IsolateMeshIslands (ref long timeOffset) {
		var watch 		= new Stopwatch();
		watch.Start();
		var       count 	= postList.Count;

		while (poolIdx < count) {
			CutMesh m = postList[poolIdx];
			poolIdx++;

			var processed = false;
			if (SplitMeshIslands || (m.option && m.option.SplitMeshIslands)) {
				var mm  = MeshUtils.IsolateMeshIslands(m.mesh);

				if (mm != null) {
					processed = true;
					for (int j = 0; j < mm.Count; j++) {
						var om = mm[j];
						islands.Add(new CutMesh() {
							mesh 			 = om.mesh,
							centroid		 = om.centroid,
							material  		 = m.material,
							vertices 		 = m.vertices,
							transform 		 = m.transform,
							distance  		 = m.distance,
							level 	  		 = m.level,
							fragments 		 = m.fragments,
							original  		 = m.original,
							skinnedOriginal  = m.skinnedOriginal,
                            parent           = m.transform.parent,
                            position         = m.transform.position,
                            rotation         = m.transform.rotation,
                            localScale       = m.transform.localScale,
							option 			 = m.option
						});
					}
				}
			}
			

			if (!processed) {
				islands.Add(m);
			}

			if (watch.ElapsedMilliseconds + timeOffset > FrameBudget) {
				return false;
			}
		}

		postList = islands;

        return true;
	}

    List<MeshData> GetMeshData(GameObject go)
    {
		MeshRenderer[] mrl = go.GetComponentsInChildren<MeshRenderer>();
		MeshFilter[] mfl = go.GetComponentsInChildren<MeshFilter>();

		//check if we really have the same number of filters and renderers
		if (mrl.Length != mfl.Length) {
			return new List<MeshData>();
		}

		List<MeshData> meshes = new List<MeshData>(mrl.Length);
		for (int n = 0; n < mrl.Length; n++) {
			if (mfl[n].sharedMesh == null) {
				continue;
			}

			var ignore = false;
			var lodGroup = go.GetComponentInParent<LODGroup>();
			if (lodGroup != null) {
				var lods = lodGroup.GetLODs();
				for (int i = 1; i < lods.Length && !ignore; i++) {
					ignore = lods[i].renderers.Contains(mrl[n]);
				};
			}

			if (ignore) {
				continue;
			}

			//Check mesh import settings
			if (!mfl[n].sharedMesh.isReadable) {
				PDLogger.LogWarningFormat(mfl[n], "Asset-Mesh on object '{0}' is not readable", mfl[n].name);
				continue;
			}

			meshes.Add(new MeshData() {
				sharedMesh      = mfl[n].sharedMesh,
				sharedMaterial  = mrl[n].sharedMaterial,
				gameObject 		= mrl[n].gameObject,
				centroid   		= mrl[n].bounds.center,
				parentObject 	= go
			});
		}

		//Also bake the skinned mesh renderers into plain meshes.
		SkinnedMeshRenderer[] smrl = go.GetComponentsInChildren<SkinnedMeshRenderer>();

		for (int n = 0; n < smrl.Length; n++) {
			Mesh bm = new Mesh();

			smrl[n].BakeMesh(bm);

			GameObject smgo = new GameObject("BakeSkin");
			MeshFilter  mf 	= smgo.AddComponent<MeshFilter>();
			mf.sharedMesh 	= bm;
			MeshRenderer mr 	= smgo.AddComponent<MeshRenderer>();
			mr.sharedMaterial 	= smrl[n].material;
			smgo.transform.position 	= go.transform.position;
			smgo.transform.rotation 	= go.transform.rotation;
			ExploderUtils.SetVisible(smgo, false);

			meshes.Add(new MeshData() {
				sharedMesh      = bm,
				sharedMaterial  = mr.sharedMaterial,
				gameObject 		= smgo,
				centroid   		= mr.bounds.center,
				parentObject 	= smgo,
				skinnedBakeOriginal= go
			});
		}
		
		return meshes;
	}

    private static int CompareByLevel(CutMesh m0, CutMesh m1)
    {
        return m0.level.CompareTo(m1.level);
    }
	#endregion
}
