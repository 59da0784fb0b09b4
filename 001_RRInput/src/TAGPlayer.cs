/*
 * Marker component with no members, found by type on objects.
 */
using UnityEngine;

public class TAGPlayer : MonoBehaviour {}
