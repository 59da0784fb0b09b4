using UnityEngine;

/// <summary>
/// Base of the scripts that dim or brighten the light flares on this object and under it (car headlights, police bike
/// lights), mostly by the distance to the first player's camera.
/// </summary>
public abstract class FlareBrightnessScaler : MonoBehaviour
{
    /// <summary>The camera the brightness is scaled for; the subclasses pick it.</summary>
    protected Transform playerOneCameraTransform;

    private LensFlare[] flares;

    /// <summary>
    /// Sets the brightness of every flare on this object and its children.
    /// </summary>
    protected void SetFlareBrightness(float brightness)
    {
        if (flares == null)
        {
            flares = GetComponentsInChildren<LensFlare>(true);
        }
        for (int i = 0; i < flares.Length; i++)
        {
            if (flares[i] != null)
            {
                flares[i].brightness = brightness;
            }
        }
    }
}
