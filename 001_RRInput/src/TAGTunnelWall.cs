/*
 * Empty component; its presence on an object is all it conveys.
 */
using UnityEngine;

public class TAGTunnelWall : MonoBehaviour {}
