/*
 * Gathers every RRParticipant below this object, including inactive ones, and brings them into
 * play over time. RRInitializeSummoner must run first: it fills Participants, initializes each
 * participant for the scene, hides it, and may schedule RRActuateSummoner after a delay. Actuation
 * starts Activate_Coroutine, which subclasses override to call ActivateAndActuateParticipant on
 * their own schedule; the base version does nothing. Deactuation stops that coroutine and hides
 * every participant, and teardown cancels any pending auto-start before tearing participants down.
 */
using System.Collections.ObjectModel;
using BradaNo.Tools;
using BradaNo.Tools.Presentation;
using UnityEngine;

public abstract class RRSummonerBase : MonoBehaviour
{
    [SerializeField, Tooltip("If this is true, this summoner will automatically start summoning its objects, after the scene starts running."), InfoBox("All children of this object will be summoned!"), Space(10)] 
    private bool AutoStartSummoningAfterASetTime;
    [SerializeField, Tooltip("If we want this summoner to summon its objects after a set duration from the scene start time, this is how long it will wait.")] 
    private float timeToWaitBeforeAutoSummon;
    
    [SerializeField, Tooltip("How much time we'll wait between 'summoning' each object in our list")] 
    protected float timeBetweenSummons;

    private Coroutine activationCoroutine;
    
    /// <summary>
    /// Any scale other than one is logged and reset to one.
    /// </summary>
    private void OnValidate()
    {
        if (transform.localScale != Vector3.one)
        {
            PDLogger.LogError(this, "Don't change the size of this summoner object! Change the size of the triggerzone(s) instead, if you need to.");
            transform.localScale = Vector3.one;
        }
    }
    #region RRInitializable

    public bool IsSummonerRRInitialized { get; private set; }

    /// <summary>
    /// Idempotent: a second call returns true without rerunning setup.
    /// </summary>
    public bool RRInitializeSummoner()
    {
        if (IsSummonerRRInitialized)
            return true;
        AttemptRRInitializeSummoner();
        IsSummonerRRInitialized = true;
        return IsSummonerRRInitialized;
    }

    protected virtual void AttemptRRInitializeSummoner()
    {
        // The true argument includes inactive children, so participants disabled in the scene are
        // still found.
        Participants = System.Array.AsReadOnly(GetComponentsInChildren<RRParticipant>(true));
        for (var i = 0; i < Participants.Count; i++)
        {
            Participants[i].RRInitializeParticipant(null);
            Participants[i].RRInitializeParticipantForScene();
            // Hidden here until a subclass activates them through ActivateAndActuateParticipant.
            Participants[i].gameObject.SetActive(false);
        }
        if (AutoStartSummoningAfterASetTime)
        {
            //I added epsilon because it was just behaving poorly for some reason.
            activationCoroutine = MonoBehaviourProxy.ExecuteAfterDelay(timeToWaitBeforeAutoSummon + float.Epsilon, () => RRActuateSummoner());
        }
    }

    public bool RRTeardownSummoner()
    {
        
        if (!IsSummonerRRInitialized)
            return true;
        // The flag stays set if the teardown attempt reports failure, so a later call retries; the
        // base attempt always reports success.
        IsSummonerRRInitialized = !AttemptRRTeardownSummoner();
        return !IsSummonerRRInitialized;
    }

    protected virtual bool AttemptRRTeardownSummoner()
    {
        // Cancels an auto-start that has not fired yet, which would otherwise actuate a torn-down
        // summoner.
        if (activationCoroutine != null)
            MonoBehaviourProxy.HaltCoroutine(activationCoroutine);
        
        for (var i = 0; i < Participants.Count; i++)
        {
            Participants[i].RRTeardownParticipantForScene();
            Participants[i].RRTeardownParticipant();
        }
        return true;
    }

    #endregion

    #region RRActuatable

    public bool IsSummonerRRActuated { get; private set; }

    public bool RRActuateSummoner()
    {
        if (IsSummonerRRActuated)
            return true;
        AttemptRRActuateSummoner();
        IsSummonerRRActuated = true;
        return IsSummonerRRActuated;
    }

    protected virtual void AttemptRRActuateSummoner()
    {
        // Runs on this component, so StopAllCoroutines in deactuation ends it.
        StartCoroutine(Activate_Coroutine());
    }

    public bool RRDeactuateSummoner()
    {
        if (!IsSummonerRRActuated)
            return true;
        AttemptRRDeactuateSummoner();
        IsSummonerRRActuated = false;
        return !IsSummonerRRActuated;
    }

    protected virtual void AttemptRRDeactuateSummoner()
    {
        // Stops only coroutines started by this component; the delayed auto-start runs on the
        // proxy.
        StopAllCoroutines();
        for (var i = 0; i < Participants.Count; i++)
        {
            DeactivateAndDeactuateParticipant(Participants[i]);
        }

    }
    #endregion

    public bool IsAutoStarted
    {
        get { return AutoStartSummoningAfterASetTime; }
    }
    
    public ReadOnlyCollection<RRParticipant> Participants
    {
        get;
        private set;
    }

    protected virtual System.Collections.IEnumerator Activate_Coroutine()
    {
        yield break;
    }

    protected void ActivateAndActuateParticipant(RRParticipant participant)
    {
        // Activated before actuation, and deactuated before deactivation below, so a participant
        // is active whenever it is actuated.
        participant.gameObject.SetActive(true);
        participant.RRActuateParticipant();
        
    }

    protected void DeactivateAndDeactuateParticipant(RRParticipant participant)
    {
        participant.RRDeactuateParticipant();
        participant.gameObject.SetActive(false);
    }
}
