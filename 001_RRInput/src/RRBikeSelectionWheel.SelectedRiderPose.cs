using UnityEngine;

// The part of RRBikeSelectionWheel that its other piece uses: the selected rider's place on the wheel, kept while bikes are browsed.
public partial class RRBikeSelectionWheel : MonoBehaviour
{
	Vector3 localPositionOfCurrentSelectedRider;
	Quaternion localRotationOfCurrentSelectedRider = Quaternion.identity;
}
