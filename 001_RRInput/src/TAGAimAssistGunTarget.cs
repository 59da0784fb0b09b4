/*
 * Empty TAGAimAssistTarget subtype, detectable separately from the grappling hook variant.
 */
using UnityEngine;

public class TAGAimAssistGunTarget : TAGAimAssistTarget {}
