/*
 * Empty marker; the component type is the only information it carries.
 */
using UnityEngine;

public class TAGObstacleInRoad : MonoBehaviour {}
