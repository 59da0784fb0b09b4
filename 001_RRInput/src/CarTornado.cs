/*
 * Spins the object around a center point, tumbles it about a random axis and bobs its height
 * between two limits. Start picks random speeds once. Update then applies all three motions every
 * frame.
 */
using UnityEngine;

public partial class CarTornado : MonoBehaviour {
    [SerializeField]
    private Transform centerPoint;
    private float currentHeight;
    private bool movingUp;
    [SerializeField]
    private float rotationalSpeed = 15f;
    [SerializeField]
    private float speed = 10f;
    [SerializeField]
    private float heightMovementSpeed = 40f;

    // Start is called before the first frame update
    void Start()
    {
        currentHeight = transform.position.y;
        rotationalSpeed = Random.Range(150, 250);
        heightMovementSpeed = Random.Range(13,19);
        speed = Random.Range(75, 125);
        rotationalDirection = Random.onUnitSphere;
    }

    // Update is called once per frame
    void Update()
    {
        transform.RotateAround(centerPoint.position, Vector3.up, rotationalSpeed * Time.deltaTime);
        transform.Rotate(rotationalDirection, speed * Time.deltaTime);
        if (movingUp)
        {
            currentHeight += heightMovementSpeed * Time.deltaTime;
        } else
        {
            // Descends at half the climbing rate, so falling takes twice as long. With a rate of
            // 16, climbing 45 units takes about 2.8 seconds and falling about 5.6.
            currentHeight -= (heightMovementSpeed * .5f) * Time.deltaTime;
        }
        // The direction flag flips only after a bound is passed, so the height can overshoot 215
        // or 170 by one frame's step.
        if (currentHeight > 215)
        {
            movingUp = false;
        }
        if (currentHeight < 170)
        {
            movingUp = true;
        }
        transform.position = new Vector3(transform.position.x, currentHeight, transform.position.z);
    }
}
