using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Riding in a level: throttle and steering, nitro, crashes and respawns, the riding zones and the jump jets.</summary>
public class RidingTests
{
	static RRActor Me { get { return RRGameMode.Current.Players.Single().actor; } }
	static RRBike Bike { get { return Me.Bike; } }
	static Collider BikeCollider { get { return Bike.GetComponent<Collider>(); } }

	static void Hold(KeyCode key, int frames)
	{
		Input.SetKey(key, true);
		Player.RunFrames(frames);
		Input.SetKey(key, false);
	}

	[Fact]
	public void TheThrottleKeyDrivesTheBikeForwardAndTheSteeringKeysTurnIt()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission(typeof(SurvivalMission));

			Hold(KeyCode.W, 30);
			Assert.True(Bike.ForwardSpeed > 5f);
			Hold(KeyCode.D, 5);
			Assert.True(Bike.Rigidbody.angularVelocity.y > 0f);
			Hold(KeyCode.A, 10);
			Assert.True(Bike.Rigidbody.angularVelocity.y < 0f);
		});
	}

	[Fact]
	public void ForwardTappedTwiceAndHeldTurnsOnNitroWhichIsSpentAndPushesHarderThanTheThrottle()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission(typeof(SurvivalMission));
			RRPlayer player = RRGameMode.Current.Players.Single();
			float nitro = player.stats.CurrentNitro;
			Hold(KeyCode.W, 30);
			float throttleGain = Bike.ForwardSpeed;
			Assert.False(Bike.IsNitroOn);
			Fresh.Type("wait 40");

			float speed = Bike.ForwardSpeed;
			Fresh.Type("W");
			Input.SetKey(KeyCode.W, true);
			Player.RunFrames(30);
			Assert.True(Bike.IsNitroOn);
			Input.SetKey(KeyCode.W, false);
			Player.Frame();

			Assert.True(Bike.ForwardSpeed - speed > 2f * throttleGain);
			Assert.True(player.stats.CurrentNitro < nitro);
			Assert.False(Bike.IsNitroOn);
		});
	}

	[Fact]
	public void ACrashIntoAnObstacleKnocksTheRiderOffAndHeIsBackOnHisBikeSoonAfter()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission(typeof(SurvivalMission));
			float health = Me.HealthTracker.CurrentHealth;
			Hold(KeyCode.W, 150);
			Assert.True(Bike.ForwardSpeed > 65f);

			Bike.transform.position = Object.FindObjectOfType<TAGCrashableObstacle>().transform.position - Bike.transform.forward * 2.5f; // the bike rides up to it

			Assert.True(Fresh.RunFramesUntil(() => Bike.IsKnockedOffBike, 60));
			Assert.True(Me.HealthTracker.CurrentHealth < health);
			Assert.True(Fresh.RunFramesUntil(() => !Bike.IsKnockedOffBike, 600));
			Assert.True(Me.HealthTracker.isAlive);
		});
	}

	[Fact]
	public void ABikeRidingIntoACarCrashes()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission(typeof(SurvivalMission));
			Hold(KeyCode.W, 300); // the first cars come by
			RRCar car = Object.FindObjectsOfType<RRCar>().First(c => c.IsCarRRActuated && c.transform.position.x < 0f); // oncoming in a left lane

			Engine.TriggerEnter(Me.UnchangingElements.GetComponentInChildren<KickRangeAndCarOnBikeTriggerScript>(), car.GetComponent<Collider>()); // the car comes near
			Bike.transform.position = car.transform.position - Bike.transform.forward * 4f; // the bike rides up to it

			Assert.True(Fresh.RunFramesUntil(() => Bike.IsKnockedOffBike, 60));
			Assert.Equal(1, RRStats.Instance.NumberOfTrafficCrashesInCurrentMission);
		});
	}

	static T Zone<T>() where T : TriggerZone { return Object.FindObjectOfType<T>(); }

	[Fact]
	public void TheRidingZonesDoWhatTheirScriptsSayWhenTheBikeEntersThem()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission(typeof(SurvivalMission));

			Engine.TriggerEnter(Zone<BoostZone>(), BikeCollider); // a push forward
			Player.RunFrames(30);
			Assert.True(Bike.ForwardSpeed > 20f);

			Engine.TriggerEnter(Zone<ShortcutZone>(), BikeCollider); // off the road, terrain counts as road
			Assert.Equal(1, Bike.inShortcutTriggerBoxCount);
			Player.SendMessageTo(Zone<ShortcutZone>(), "OnTriggerExit", BikeCollider);
			Assert.Equal(0, Bike.inShortcutTriggerBoxCount);

			Bike.transform.position = Zone<TooFarFromTrackZone>().transform.position; // far from the track, he is put back on it
			Engine.TriggerEnter(Zone<TooFarFromTrackZone>(), BikeCollider);
			Assert.True(Fresh.RunFramesUntil(() => Mathf.Abs(Bike.transform.position.x) < 20f, 300));

			float health = Me.HealthTracker.CurrentHealth; // a fall
			Engine.TriggerEnter(Zone<DeathZone>(), BikeCollider);
			Assert.True(Me.HealthTracker.CurrentHealth < health);
			Assert.True(Fresh.RunFramesUntil(() => Bike.IsKnockedOffBike, 60));
		});
	}

	[Fact]
	public void JumpJetsTheRiderHasLiftTheBikeWhenHeFiresThem()
	{
		Fresh.Run(() =>
		{
			// The player bought the jump jets in the skill tree.
			UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) => { if (RRScene.Garage.IsCurrent()) SavedDataManager.CurrentProfileSave.startWithJumpJetRank = 1; };
			Fresh.PlayFirstCampaignMission(typeof(SurvivalMission));
			Assert.NotNull(Me.jumpJets);

			Fresh.Type("F", "wait 2"); // the thrust comes at a fixed step, which not every frame has

			Assert.True(Bike.Rigidbody.velocity.y > 5f);
		});
	}
}
