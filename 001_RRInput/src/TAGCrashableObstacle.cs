/*
 * Holds no data; other code can only test for its presence.
 */
using UnityEngine;

public class TAGCrashableObstacle : MonoBehaviour {}
