using UnityEngine;

namespace BradaNo.Tools.Building {
    public class SnapObject : MonoBehaviour {
        public enum SnapType {
            SnapToCenter,
            SnapToBottom
        }

        [SerializeField] private SnapType snapType;
        public float snapOffset;        // Used for stuff that sticks out slightly past the bottom of the Mesh, 
                                        // such as the gears on wind turbines
                                        
        public bool snapAngle;
        public Ray ray; // Displayed in the editor

        #region Editor gizmo

        [SerializeField] private bool showSnapPoint = true;

        #endregion Editor gizmo

        public bool snapWhenOffsetChanges = true;
        
        /// <summary>
        /// The point that will be used to snap objects 
        /// </summary>
        public Vector3? SnapPoint { get; private set; }


        public Vector3? UpdateSnapPoint()
        {
            Vector3 snapPoint = Vector3.zero;

            if (snapType == SnapType.SnapToBottom)
            {
                if(!CalculateBottomSnap(out snapPoint))
                {
                    Debug.LogWarning("Can't snap bottom of object \"" + name + "\" to Terrain because it has no Mesh. Falling back to center snap.");
                    CalculateCenterSnap(out snapPoint);
                }
            } else if(snapType == SnapType.SnapToCenter) {
                CalculateCenterSnap(out snapPoint);
            }            
            
            // Subtract offset from height where the SnapPoint has been calculated for
            // a point in 3d space above the terrain or another mesh
            snapPoint += -snapOffset * transform.up;
            SnapPoint = snapPoint;
            
            return SnapPoint;
        }

        private bool CalculateCenterSnap(out Vector3 snapPoint)
        {
            snapPoint = transform.position;

            return true;
        }

        private bool CalculateBottomSnap(out Vector3 snapPoint)
        {
            snapPoint = Vector3.zero;
            
            MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter>(true);
            if (meshFilters.Length == 0) return false;
            if (meshFilters[0].sharedMesh == null) return false;
                
            Vector3[] vertices = meshFilters[0].sharedMesh.vertices;
            float lowestY = vertices[0].y;

            foreach (Vector3 t in vertices)
            {
                if (t.y < lowestY) lowestY = t.y;
            }

            snapPoint = transform.TransformPoint(new Vector3(0, lowestY, 0));

            return true;
        }

        private void OnDrawGizmosSelected()
        {
            if (!showSnapPoint) return;
            
            if(SnapPoint.HasValue)
            {
                Gizmos.color = Color.red;
                Gizmos.DrawSphere(SnapPoint.Value, 0.1f);    // Snap point

                Gizmos.color = Color.cyan;
                Gizmos.DrawLine(ray.origin, ray.origin + 3 * ray.direction);     // Ray of the current mouse position                  
            }
        }
    }
}
