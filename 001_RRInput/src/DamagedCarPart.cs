/*
 * Retires a fallen car part seven seconds after it is enabled: it removes the part from the active
 * car mesh list, which frees room under the physics-part cap, then deactivates it.
 */
using UnityEngine;
using BradaNo.Tools;

public class DamagedCarPart : MonoBehaviour
{
    private float timeUntilDisable;

    private void OnEnable()
    {
        timeUntilDisable = 0f;
    }
    private void Update()
    {
        timeUntilDisable += Time.deltaTime;
        if(timeUntilDisable > 7f)
        {
            DisableThisDamageMesh();
             gameObject.SetActive(false);
        }
    }

    public void DisableThisDamageMesh()
    {
        timeUntilDisable = 0f;
        Manager<RRTrafficManager>.Instance.activeCarMeshList.Remove(gameObject);
    }
}
