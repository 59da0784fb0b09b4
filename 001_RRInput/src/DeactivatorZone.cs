/*
 * Trigger volume that switches off whatever enters it, except objects carrying a DeathZone, and
 * can also switch off the entering collider's parent and grandparent.
 */
using UnityEngine;

public class DeactivatorZone : TriggerZone
{
    [SerializeField, Tooltip("Should we also deactivate the parent of our collider?")]
    private bool deactivateParentToo;
    [SerializeField, Tooltip("Should we also deactivate the parent of the parent of the collider we touch?")]
    private bool deactivateParentOfParentToo;

    protected override Color GizmoColor { get { return new Color(0, 0, 0, 0.3f); } }

    private void OnTriggerEnter(Collider other)
    {
        // Unity's bool conversion of the component treats a missing DeathZone as false.
        if (!other.GetComponent<DeathZone>())
        {
            other.gameObject.SetActive(false);
            
            if (deactivateParentToo && other.transform.parent != null)
            {
                other.transform.parent.gameObject.SetActive(false);
            }

            // The grandparent is reached only when both parent and grandparent exist.
            if (deactivateParentOfParentToo && other.transform.parent != null && other.transform.parent.parent != null)
            {
                other.transform.parent.parent.gameObject.SetActive(false);
            }
        }
    }
}
