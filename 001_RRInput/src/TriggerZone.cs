/*
 * Abstract base for trigger volumes: it finds its Collider lazily and draws a translucent editor
 * cube in its own local space, tinted by the overridable GizmoColor.
 */
using UnityEngine;

public abstract class TriggerZone : MonoBehaviour
{
    [HideInInspector] [SerializeField] 
    private Collider cachedCollider;

    public Collider Collider
    {
        get 
        {
            if (cachedCollider == null)
            {
                cachedCollider = GetComponent<Collider>();
            }
            return cachedCollider; 
        }
    }

    protected virtual Color GizmoColor {
        get { return new Color(1, 1, 1, 0.3f); }
    }
    
    protected virtual void OnDrawGizmos()
    {
        Gizmos.color = GizmoColor;
        Gizmos.matrix = transform.localToWorldMatrix;
        Gizmos.DrawCube(Vector3.zero, Vector3.one);
        // Reset so gizmos drawn after this are not transformed.
        Gizmos.matrix = Matrix4x4.identity;
    }
}
