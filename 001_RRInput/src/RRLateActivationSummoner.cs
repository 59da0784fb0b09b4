using UnityEngine;
using System.Collections;
using BradaNo.Tools;

/// <summary>
/// This is a special That summons RRActors and Advanced cars ONLY. The reason for this is so that 
/// it can be modified to not summon AIControllers until the RRParticipant is pulling forwards with enough 
/// speed to "catch" the player based on its own speed and distance to the player
/// </summary>
public class RRLateActivationSummoner : RRSummonerBase
{
    protected override void AttemptRRInitializeSummoner()
    {
        base.AttemptRRInitializeSummoner();

        //in this class, we need to turn all of the inactive cars on so that they can have their wheel radii set. If they arent on, their wheel radii will be zero;
        for (int i = 0; i < Participants.Count; i++)
        {
            Participants[i].gameObject.SetActive(true);
        }
    }

    protected override IEnumerator Activate_Coroutine()
    {
        for (int i = 0; i < Participants.Count; i++)
        {
            ActivateAndActuateParticipant(Participants[i]);
        }

        yield break;
    }
}
