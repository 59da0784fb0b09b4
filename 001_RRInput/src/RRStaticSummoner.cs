/*
 * Activates each participant in list order, waiting timeBetweenSummons after every one, including
 * the last.
 */
using UnityEngine;
using System.Collections;

public class RRStaticSummoner : RRSummonerBase
{
    protected override IEnumerator Activate_Coroutine()
    {
        for (int i = 0; i < Participants.Count; i++)
        {
            ActivateAndActuateParticipant(Participants[i]);
            yield return new WaitForSeconds(timeBetweenSummons);
        }
    }
}
