using System;
using System.Collections.Generic;
using UnityEngine;

public class GUIBikeInfoPanel : MonoBehaviour
{
	// Works like a quasi-enum
	private class BikeStat
	{
		public readonly string name;
		public readonly Func<RRBikeAttributes, float> value;
		public readonly GUIPlainStat statDisplay;

		// Indicates whether the display has been initializes
		private bool isInit;

		public BikeStat(string name, GUIPlainStat statTemplate, Func<RRBikeAttributes, float> value)
		{
			this.name = name;
			this.value = value;

			// Create a new row for this stat
			GameObject createdStat = NGUITools.AddChild(statTemplate.transform.parent.gameObject, statTemplate.gameObject);
			statDisplay = createdStat.GetComponent<GUIPlainStat>();
		}

		public void UpdateDisplay(RRBikeAttributes bikeAttributes)
		{
			float valueNormalised = value(bikeAttributes);
			if (!isInit)
			{
				statDisplay.Initialize(name, valueNormalised);
				isInit = true;
			}
			else
			{
				statDisplay.SetValue(valueNormalised);
			}
		}
	}

	#region Serialized Fields

	[SerializeField]
	private UILabel bikeNameLabel;

	[SerializeField]
	private GUIPlainStat statTemplate;

	[SerializeField]
	private UIGrid statGrid;

	[SerializeField]
	private GUIAnimator guiAnimator;

	#endregion

	#region Private Fields

	// All bike stats managed by this panel
	private BikeStat[] bikeStats;

	// Indicates whether the panel has been initialized
	private bool isInitialized;

	#endregion

	#region Properties

	public GUIAnimator GUIAnimator
	{
		get { return guiAnimator; }
	}

	#endregion

	#region Public Methods

	public void SetDisplayedBike(RRBikeAttributes bikeAttributes)
	{
		// Called the first time a bike is displayed
		Initialize();

		bikeNameLabel.text = bikeAttributes.Name;

		for (int i = 0; i < bikeStats.Length; i++)
		{
			bikeStats[i].UpdateDisplay(bikeAttributes);
		}
	}

	#endregion

	#region Private Methods

	// Initializes the panel.
	// This method should only be called once, the first time a bike is displayed.
	// This is done because the statTemplate potentially has to be instantiated multiple times until the amount of bike stats is reached.
	private void Initialize()
	{
		if (isInitialized)
			return;

		isInitialized = true;
		List<BikeStat> bikeStatsList = new List<BikeStat>()
		{
			new BikeStat(I2.Loc.ScriptLocalization.GUI_Stats.VehicleAcceleration, statTemplate, (bikeAttributes) => (bikeAttributes.bikeProfileForPlayer.PlayerAccelerationBoost - 500f) / 700f),
		};

		if (!OnlineMultiplayerController.onlineModeOn)
		{
			bikeStatsList.Add(new BikeStat(I2.Loc.ScriptLocalization.GUI_Stats.VehicleMaxSpeed, statTemplate, (bikeAttributes) => (bikeAttributes.bikeProfileForPlayer.PlayerMaxSpeed - 5f) / 195f));
		}

		bikeStatsList.Add(new BikeStat(I2.Loc.ScriptLocalization.GUI_Stats.VehicleBoost, statTemplate, (bikeAttributes) => (bikeAttributes.bikeProfileForPlayer.PlayerMaxSpeedNitroSupplement - 2f) / 98f));
		bikeStatsList.Add(new BikeStat(I2.Loc.ScriptLocalization.GUI_Stats.VehicleSteering, statTemplate, (bikeAttributes) => (bikeAttributes.bikeProfileForPlayer.PlayerSteerMultiplier - 30f) / 35f));

		bikeStats = bikeStatsList.ToArray();

		// Disable template stat so it doesn't appear in the grid
		statTemplate.gameObject.SetActive(false);

		// Reposition the grid that displays the newly created bike stats
		statGrid.Reposition();
	}

	#endregion
}
