using UnityEngine;

// The part of TronTrailSection that its other piece and WeaponTrail use: where the section is, where its actor was then, and its up direction.
partial class TronTrailSection
{
    public Vector3 point;
    public Vector3 pointOfActorAtMomentSectionCreated;
    public Vector3 upDir;
}
