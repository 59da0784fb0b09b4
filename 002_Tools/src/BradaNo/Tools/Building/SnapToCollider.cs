/*
 * SnapObject variant that adds a layer mask, defaulting to every layer.
 */
using UnityEngine;

namespace BradaNo.Tools.Building {
    public class SnapToCollider : SnapObject {
        public LayerMask layerMask = ~0;
    }
}
