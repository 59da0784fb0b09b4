/*
 * Empty component; its subclasses give distinct target types to detect.
 */
using UnityEngine;

public class TAGAimAssistTarget : MonoBehaviour {}
