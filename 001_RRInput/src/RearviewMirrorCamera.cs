using UnityEngine;
using BradaNo.Tools;
using XboxCtrlrInput;


public class RearviewMirrorCamera : MonoBehaviour{
}
