using UnityEngine;

/// <summary>
/// Placed on the sub-colliders of a car so that whatever touches them finds the car: its script, its rigidbody and
/// its root object. Left empty, they are found among the parents.
/// </summary>
public class RRCarReferences : MonoBehaviour {

    [SerializeField] private RRCar car;
    [SerializeField] private Rigidbody carRigidbody;
    [Tooltip("The car's root object.")]
    public GameObject myCarObject;

    public RRCar RRCar {
        get {
            if (car == null) {
                car = GetComponentInParent<RRCar>();
            }
            return car;
        }
    }

    public Rigidbody Rigidbody {
        get {
            if (carRigidbody == null && RRCar != null) {
                carRigidbody = RRCar.GetComponent<Rigidbody>();
            }
            return carRigidbody;
        }
    }

    private void Awake() {
        if (myCarObject == null && RRCar != null) {
            myCarObject = RRCar.gameObject;
        }
    }
}
