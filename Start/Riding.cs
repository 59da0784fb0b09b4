using UnityEngine;

namespace Start
{
	/// <summary>
	/// What riding and fighting need of the bikes and riders beyond the fill: a bike's wheels sit their radius above the
	/// ground the bike stands on, and a rider's animator has the riding state, the weapon swing states and the kick
	/// states, each side's carrying the behaviour that tells the rider what he is doing.
	/// </summary>
	static class Riding
	{
		/// <summary>How far the wheels sit ahead of and behind the bike's center.</summary>
		const float WheelBase = 0.7f;

		internal static void SetData(RROverseer overseer)
		{
			RRBike bike = overseer.GeneralData.ActorUnchangingElementsPrefab.GetComponent<RRBike>();
			bike.wheelColliderFront.transform.localPosition = new Vector3(0f, bike.wheelColliderFront.radius, WheelBase);
			bike.wheelColliderRear.transform.localPosition = new Vector3(0f, bike.wheelColliderRear.radius, -WheelBase);

			var riderAnimations = new RuntimeAnimatorController { name = "Rider" };
			riderAnimations.states = new[]
			{
				new AnimatorState { name = "Riding" },
				Attack<MecanimWeaponSwingAttack>("Swing Left", "weaponSwing", MecanimAttack.SideOfBody.LEFT),
				Attack<MecanimWeaponSwingAttack>("Swing Right", "weaponSwing", MecanimAttack.SideOfBody.RIGHT),
				Attack<MecanimKickAttack>("Kick Left", "kick", MecanimAttack.SideOfBody.LEFT),
				Attack<MecanimKickAttack>("Kick Right", "kick", MecanimAttack.SideOfBody.RIGHT),
			};
			foreach (GarageRider rider in overseer.GarageData.selectableRiders)
				rider.RiderPrefab.GetComponent<RiderAnimScript>().Animator.runtimeAnimatorController = riderAnimations;
		}

		static AnimatorState Attack<T>(string name, string tag, MecanimAttack.SideOfBody side) where T : MecanimAttack
		{
			T attack = ScriptableObject.CreateInstance<T>();
			attack.name = name;
			FirstScene.Set(attack, "sideOfBody", side);
			return new AnimatorState { name = name, tag = tag, behaviours = new StateMachineBehaviour[] { attack } };
		}
	}
}
