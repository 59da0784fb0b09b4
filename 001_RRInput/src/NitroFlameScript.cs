/*
 * Holds a nitro flame's optional point light, starting it off in Awake and switching it when
 * asked.
 */
using UnityEngine;

public class NitroFlameScript : MonoBehaviour
{

    [SerializeField]
    Light attachedPointLight;

    void Awake()
    {
        SetLightEnabled(false);
    }
		
    public void SetLightEnabled(bool isEnabled)
    {
        if (attachedPointLight != null)
        {
            attachedPointLight.enabled = isEnabled;
        }
    }

}
