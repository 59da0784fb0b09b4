/*
 * Component that only holds an RRBike reference, settable from outside.
 */
using UnityEngine;

public class PlayerEnvironmentFX : MonoBehaviour
{
  public RRBike Bike {get; set;}
}
