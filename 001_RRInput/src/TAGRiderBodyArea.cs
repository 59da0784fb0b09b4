/*
 * Rider part that can also hold the actor it belongs to.
 */
using UnityEngine;

public class TAGRiderBodyArea : TAGRiderPart
{
    public RRActor associatedActor { get; set; }
}
