/*
 * SnapObject variant adding a choice between interpolating normals from terrain or raycasting,
 * defaulting to Raycast.
 */
using UnityEngine;

namespace BradaNo.Tools.Building {
    public class SnapToTerrain : SnapObject {
        public enum NormalType
        {
            InterpolateFromTerrain,
            Raycast
        }

        public NormalType normalMethod = NormalType.Raycast;
    }
}
