using System.Collections;
using UnityEngine;

/// <summary>
/// Warms up the prefabs that gameplay spawns, so that their first use doesn't stall a frame: each is made once, out of
/// sight, and destroyed a frame later.
/// </summary>
public class AssetGPULoader : MonoBehaviour
{
	[SerializeField]
	[Tooltip("The prefabs to warm up when gameplay starts")]
	private GameObject[] prefabsToPreload = new GameObject[0];

	private static readonly Vector3 OutOfSight = new Vector3(0f, -10000f, 0f);

	public void PreloadAllPrefabs()
	{
		StartCoroutine(PreloadCoroutine());
	}

	private IEnumerator PreloadCoroutine()
	{
		var instances = new GameObject[prefabsToPreload.Length];
		for (int i = 0; i < prefabsToPreload.Length; i++)
		{
			if (prefabsToPreload[i] != null)
			{
				instances[i] = Instantiate(prefabsToPreload[i], OutOfSight, Quaternion.identity);
			}
		}
		yield return null;
		for (int i = 0; i < instances.Length; i++)
		{
			if (instances[i] != null)
			{
				Destroy(instances[i]);
			}
		}
	}
}
