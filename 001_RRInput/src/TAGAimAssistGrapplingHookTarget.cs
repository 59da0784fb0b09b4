/*
 * Empty subtype of TAGAimAssistTarget; its type alone distinguishes the object.
 */
using UnityEngine;

public class TAGAimAssistGrapplingHookTarget : TAGAimAssistTarget {}
