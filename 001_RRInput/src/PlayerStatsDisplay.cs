/*
 * Shows one player's health and nitro as progress bars and as "current / max" labels. Initialize
 * must set the player index before RefreshDisplay reads it.
 */
using System;
using BradaNo.Tools;
using UnityEngine;

public class PlayerStatsDisplay : MonoBehaviour
{
  #region Inspector Fields

  [SerializeField]
  UIProgressBar healthBar;

  [SerializeField]
  UILabel healthLabel;

  [SerializeField]
  UIProgressBar nitroBar;

  [SerializeField]
  UILabel nitroLabel;

  #endregion

  #region Fields

  /// <summary>
  /// N0 shows no decimals and uses the culture's group separator, so 1234.6 shows as 1,235.
  /// </summary>
  private const string labelFormat = "{0:N0} / {1:N0}";

  /// <summary>
  /// Stays -1 until Initialize runs, and RefreshDisplay hides the display while it is -1.
  /// </summary>
  private int playerIndex = -1;

  #endregion

  public void Initialize(int playerIndex)
  {
    this.playerIndex = playerIndex;
  }

  public void RefreshDisplay()
  {
    // An index outside the current player list hides the display instead of throwing.
    if (playerIndex >= 0 && playerIndex < RRGameMode.Current.Players.Count)
    {
      RRPlayer player = RRGameMode.Current.Players[playerIndex];

      float currentHealth = player.health.CurrentHealth;
      float maxHealth = player.stats.currentMaxHealth;
      healthBar.value = currentHealth / maxHealth;
      healthLabel.text = string.Format(labelFormat, currentHealth, maxHealth);

      float currentNitro = player.stats.CurrentNitro;
      float maxNitro = player.stats.actualMaxNitro;
      nitroBar.value = currentNitro / maxNitro;
      nitroLabel.text = string.Format(labelFormat, currentNitro, maxNitro);

      gameObject.SetActive(true);
    }
    else
    {
      gameObject.SetActive(false);
    }
  }

}
