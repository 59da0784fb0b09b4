/*
 * Empty component; having it on an object is its only effect.
 */
using UnityEngine;

public class TAGBikeFakeRearWheel : MonoBehaviour
{
}
