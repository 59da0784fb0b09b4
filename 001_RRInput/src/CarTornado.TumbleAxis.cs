using UnityEngine;

// The part of CarTornado that its other piece uses: the axis it tumbles about, picked at start.
public partial class CarTornado : MonoBehaviour {
    private Vector3 rotationalDirection = Vector3.up;
}
