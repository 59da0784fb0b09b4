/*
 * One row of a scrollable leaderboard, showing a rank, a Steam name and a score for one mission
 * reference. Initialize fills the labels and marks whether the row belongs to the local player.
 * RefreshState and OnSelect use that flag to pick the label style, the highlight and the
 * background color. Reset prepares the row for reuse by hiding it and clearing its callbacks. The
 * row's button is made non-clickable in RefreshState, but it still receives select events through
 * OnSelect.
 */
using UnityEngine;
using System;
using BradaNo.Tools;
using Steamworks;
using I2.Loc;

public class LeaderboardListItem : GUIScrollViewItem
{
	#region members
		#region exposed
			[SerializeField] private Color highlightColor;
			[SerializeField] private Color unhighlightColor;
			[SerializeField] private LabelStyle unlockedStyle;
			[SerializeField] private LabelStyle lockedStyle;
			[SerializeField] private GUIInteractable missionButton;
			[SerializeField] private UILabel missionNameLabel;
			[SerializeField] private UISprite backgroundSprite;
			[SerializeField] private UILabel finishTimeLabel;
			[SerializeField] private UILabel globalRankLabel;
			[SerializeField] private SpriteReference lockSpriteReference;
			[SerializeField] private SpriteReference noTrophySpriteReference;
			[SerializeField] private SpriteReference goldTrophySpriteReference;
			[SerializeField] private SpriteReference silverTrophySpriteReference;
			[SerializeField] private SpriteReference bronzeTrophySpriteReference;
			[SerializeField] private UISprite highlight;
		#endregion
		
		private bool isPlayer;
		private RaceResult bestRaceResult;
		private MissionReference missionReference;
		private Action<MissionReference> onItemSelect;
		private Action<MissionReference> onItemClick;
	#endregion

	#region nested classes
		/// <summary>
		/// Serializable so that each style can be set in the inspector. It holds the color, effect
		/// type and effect distance applied to the name label.
		/// </summary>
		[Serializable]
		private class LabelStyle
		{
			public UILabel.Effect effect;
			public Color fontColor = Color.white;
			public Vector2 effectSize = Vector2.one;
		}
	#endregion

	#region properties
		/// <summary>
		/// Always false in a trailer build. Otherwise a row is locked only when its mission has a
		/// lock condition and that condition reports locked.
		/// </summary>
		private bool IsLocked
		{
			get
			{
				if (Manager<RROverseer>.Instance.isTrailerBuild)
				{
					return false;
				}

				return missionReference.LockCondition != null &&
					missionReference.LockCondition.IsLocked;
			}
		}

		public GUIInteractable MissionButton
		{
			get { return missionButton; }
		}
	#endregion
	
	#region public functions
		public void Initialize (MissionReference missionReference, bool startsSelected, Action<MissionReference> onItemSelect, Action<MissionReference> onItemClick, string steamName, string highScore, bool isMe, int rankIterator)
		{
			// A null mission reference logs an error with the object's name and hides the row,
			// leaving its labels and callbacks untouched.
			if (missionReference == null)
			{
				PDLogger.LogErrorFormat(this, "Quick Race Entry '{0}' was given a null mission reference.", name);
				gameObject.SetActive(false);
				return;
			}

			isPlayer = isMe;

			this.missionReference = missionReference;
			this.onItemSelect = onItemSelect;

			missionButton.onSelect = OnSelect;
			missionNameLabel.text = steamName;
			finishTimeLabel.text = highScore;
			
			// Only the local player's own row shows the highlight sprite.
			if(isPlayer)
			{
				highlight.gameObject.SetActive(true);
			}
			else
			{
				highlight.gameObject.SetActive(false);
			}

			// The rank is written as plain text. Passing 7, for example, displays "7".
			globalRankLabel.text = ""+rankIterator;

			RefreshState();
			gameObject.SetActive(true);
		}

		public void RefreshState()
		{
			finishTimeLabel.enabled = true;

			// The row cannot be clicked in any case. The name label gets the unlocked style on the
			// local player's row and the locked style on every other row.
			missionButton.IsClickable = false;
			if (!isPlayer) 
			{
				missionNameLabel.color = lockedStyle.fontColor;
				missionNameLabel.effectStyle = lockedStyle.effect;
				missionNameLabel.effectDistance = lockedStyle.effectSize;
			}
			else 
			{
				missionNameLabel.color = unlockedStyle.fontColor;
				missionNameLabel.effectStyle = unlockedStyle.effect;
				missionNameLabel.effectDistance = unlockedStyle.effectSize;
			}
		}
		
		public override void SetInteractive(bool isInteractive)
		{
			missionButton.IsInteractive = isInteractive;
		}

		/// <summary>
		/// The button is initialized first if needed, then the base reset runs. After that the row
		/// is hidden and both callbacks are cleared, so a recycled row holds no handlers from its
		/// previous use.
		/// </summary>
		public override void Reset ()
		{
			if (!missionButton.IsInitialized)
				missionButton.Initialize();
			base.Reset ();
			gameObject.SetActive(false);
			onItemClick = null;
			onItemSelect = null;
		}
	#endregion
	
	#region local nodes
		#region callbacks
			/// <summary>
			/// The inherited onItemSelected is notified first. The background color is then chosen
			/// only by whether this is the player's row, not by isSelected.
			/// </summary>
			private void OnSelect(bool isSelected, int playerIndex)
			{
				onItemSelected.Invoke(isSelected, playerIndex);

				if(isPlayer)
				{
					backgroundSprite.color = highlightColor;
				}
				else
				{
					backgroundSprite.color = unhighlightColor;
				}
			}
			
			/// <summary>
			/// Forwards the click to onItemClick with this row's mission reference, and does
			/// nothing when no handler is set.
			/// </summary>
			private void OnClick(int playerIndex)
			{
				if (onItemClick != null)
				{
					onItemClick(missionReference);
				}
			}
		#endregion
    #endregion
}
