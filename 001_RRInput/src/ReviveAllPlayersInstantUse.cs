/*
 * Adds no members; its behaviour is all inherited from InstantUseBase.
 */
using UnityEngine;

public class ReviveAllPlayersInstantUse : InstantUseBase
{
}
