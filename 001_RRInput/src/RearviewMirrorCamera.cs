using UnityEngine;
<<<<<<< HEAD
using BradaNo.Tools;
using XboxCtrlrInput;
=======
using BradaNoTools.Logging;
>>>>>>> plugins


public class RearviewMirrorCamera : MonoBehaviour{
}
