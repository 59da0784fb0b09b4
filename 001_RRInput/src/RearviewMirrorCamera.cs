using UnityEngine;
using BradaNoTools.Logging;


public class RearviewMirrorCamera : MonoBehaviour{
}
