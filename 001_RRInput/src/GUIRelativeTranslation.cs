using UnityEngine;

/// <summary>
/// This is used to keep the transform's position in sync with the second transform's scale.
/// </summary>
[ExecuteInEditMode] //Non-destructive.
public partial class GUIRelativeTranslation : MonoBehaviour {
    [SerializeField]
    private UIWidget translationTarget;

    /// <summary>
    /// Makes sure translationTarget isn't null then sets the transform to be translationFactor * translationTarget.size;
    /// </summary>
    private void LateUpdate()
    {
        if (translationTarget == null) //Bugfix: LateUpdate gets called after destroying the object.
        {
            return;
        }
        transform.localPosition = Vector3.Scale(translationFactor, translationTarget.localSize);
    }

    /// <summary>
    /// Calls LateUpdate to update our translation.
    /// </summary>
    void OnDisable()
    {
        LateUpdate();
    }
}
