using UnityEngine;
using BradaNoTools.Logging;
using XboxCtrlrInput;


public class RearviewMirrorCamera : MonoBehaviour{
}
