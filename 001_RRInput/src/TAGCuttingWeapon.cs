/*
 * Behaviourless component whose presence on an object can be checked.
 */
using UnityEngine;

public class TAGCuttingWeapon : MonoBehaviour {}
