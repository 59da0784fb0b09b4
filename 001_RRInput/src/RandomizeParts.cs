/*
 * Randomizes a prefab's appearance at start. One part is kept active from each group of
 * alternatives, and one material from a list replaces a target material on each chosen part and on
 * extra listed objects.
 */
using System.Collections.Generic;
using UnityEngine;

public class RandomizeParts : MonoBehaviour {


	[System.Serializable]
	public struct ListWrapper{
		public List<GameObject> possibleParts;
	}
	public List<ListWrapper> gameObjectRandomizer;


	private int chosenMaterial = (-1);
	public Material materialToReplace;
	public List<Material> materialList;
	public List<GameObject> ApplyMaterialToTheseAlso;
	// Use this for initialization
	void Start () {
		if (materialList != null && materialList.Count > 0 && materialToReplace != null) {
			// The index stays -1 unless a list and a target are both set, and -1 disables all
			// material swapping below. Range is max-exclusive, so 3 materials give 0 to 2.
			chosenMaterial = Random.Range (0, materialList.Count);
		} 
			
		if (gameObjectRandomizer != null) {
			foreach (ListWrapper whichList in gameObjectRandomizer) {
				if (whichList.possibleParts != null && whichList.possibleParts.Count > 0) {
					foreach (GameObject eachObject in whichList.possibleParts) {
						if (eachObject != null) eachObject.SetActive (false);
					}

					int chosenOne = Random.Range (0, whichList.possibleParts.Count);
					if (whichList.possibleParts [chosenOne] != null) {
						whichList.possibleParts [chosenOne].SetActive (true);
					} else {
						BradaNo.Tools.PDLogger.LogWarningFormat ("Prefab of object {0} has a non-zero size for the list of randomized parts, but the selected index for the part leads to a null object.  Please fix this!", gameObject.name);
					}

					if (chosenMaterial >= 0 && whichList.possibleParts [chosenOne] != null) {
						Material[] materials = whichList.possibleParts [chosenOne].GetComponent<Renderer> ().sharedMaterials;
						for (int i = 0; i < materials.Length; i++) {
							// Every slot holding the target material is swapped, so a renderer
							// that uses it twice gets both replaced.
							if (materials [i] == materialToReplace) {
								materials [i] = materialList [chosenMaterial];
								whichList.possibleParts [chosenOne].GetComponent<Renderer> ().materials = materials;
							}
						}
					}
				}

			}

			if (chosenMaterial >= 0) {
				// Runs only when the group list exists, so the extra objects get the material even
				// if no group is valid.
				foreach (GameObject EachObject in ApplyMaterialToTheseAlso) {
					Material[] materials = EachObject.GetComponent<Renderer> ().sharedMaterials;
					for (int i = 0; i < materials.Length; i++) {
						if (materials [i] == materialToReplace) {
							materials [i] = materialList [chosenMaterial];
							EachObject.GetComponent<Renderer> ().materials = materials;
						}
					}
				}
				
			}
				
		}
	}
}
