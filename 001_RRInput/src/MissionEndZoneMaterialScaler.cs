/*
 * Sets the end zone's texture tiling to one fifth of the object's local X and Y scale, so a zone
 * scaled 10 by 5 repeats the "_Texture" property 2 by 1 times. Only the first material is changed.
 */
using UnityEngine;

public class MissionEndZoneMaterialScaler : MonoBehaviour
{
    void Awake()
    {
        ScaleMaterialBasedOnCubeMeshSize();
    }

    private void ScaleMaterialBasedOnCubeMeshSize()
    {
        // At runtime, reading materials gives this renderer its own material instances, so the
        // asset itself is not changed during play.
        GetComponent<MeshRenderer>().materials[0].SetTextureScale("_Texture", new Vector2(transform.localScale.x * 0.2f, transform.localScale.y * 0.2f));
    }

    public void OnDrawGizmosSelected()
    {
        PreviewScaleMaterialBasedOnCubeMeshSize();
    }

    private void PreviewScaleMaterialBasedOnCubeMeshSize()
    {
        // The editor preview writes to the shared material, which changes it for every renderer
        // that uses it.
        GetComponent<MeshRenderer>().sharedMaterials[0].SetTextureScale("_Texture", new Vector2(transform.localScale.x * 0.2f, transform.localScale.y * 0.2f));
    }
}
