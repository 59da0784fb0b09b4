/*
 * Ends the cutscene mission with a win once TimeUntilFadeToBlack seconds have passed since
 * initialization. It builds on the assassin escape mission it extends. It fades each player's HUD
 * canvas group when actuated and re-enables every HUD canvas when destroyed.
 */
using UnityEngine;

public class EndingCutsceneMission : SurvivalMission_escapeWithAssassin {
	[SerializeField]
	[Tooltip("The mission ends at this time with a fade to black before the credits roll")]
	private float TimeUntilFadeToBlack = 25f;
	private float momentOfMissionStart = float.MinValue;

    public override RRMission.TypeOfMission MissionType {
        get { return RRMission.TypeOfMission.EndingCutscene; }
    }

	public void Update(){
		if( Time.time > momentOfMissionStart + TimeUntilFadeToBlack ){ // The mission is now over (prompt credits rolling)
			MissionOver_Win();
		}
	}

	public void OnDestroy() {
        // Skipped when no game mode exists, since the player list is read from it.
        if (RRGameMode.Current == null)
            return;

        Debug.Log( "Reenabling player huds at end of cutscene mission." );
        for ( int i = 0; i < RRGameMode.Current.Players.Count; i++ ) {
            RRGameMode.Current.Players[i].rrHUD.HudCanvas.enabled = true;
        }
	}

    protected override bool AttemptRRInitializeMission() {
        if ( !base.AttemptRRInitializeMission() ) {
            return false;
        }

        // Stamped here so Update measures the fade-to-black delay from initialization: with the
        // default 25 and initialization at Time.time 100, the win comes once time passes 125.
        momentOfMissionStart = Time.time;

        return true;
    }

    protected override bool AttemptRRActuateMission() {
        if ( !base.AttemptRRActuateMission() ) {
            return false;
        }
        for ( int i = 0; i < RRGameMode.Current.Players.Count; i++ ) {
            RRGameMode.Current.Players[i].rrHUD.FadeInOrOutMainCanvasGroup( false, .3f );
        }
        return true;
    }
}
