/*
 * Abstract, empty common base shared by the substance marker classes.
 */
using UnityEngine;

public abstract class TAGSubstance : MonoBehaviour { }
