/*
 * No members; only its presence on a GameObject can be queried.
 */
using UnityEngine;

public class TAGPoliceOfficer : MonoBehaviour { }
