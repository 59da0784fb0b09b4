/*
 * Component with no fields or behavior beyond being a MonoBehaviour.
 */
using UnityEngine;
using BradaNo.Tools;


public class RearviewMirrorCamera : MonoBehaviour{
}
