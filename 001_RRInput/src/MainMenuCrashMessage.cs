/*
 * Fills a crash-report notice with the platform's Unity player log path once RROverseer has
 * finished application setup. Enabling the object starts Initialize through MonoBehaviourProxy,
 * which waits frame by frame, picks the path, and formats the localized text with that path and a
 * contact address.
 */
using System;
using System.Collections;
using System.Linq;
using I2.Loc;
using BradaNo.Tools;
using UnityEngine;

public class MainMenuCrashMessage : MonoBehaviour
{
  [SerializeField]
  private LocalizedString sendCrashReportText;
  [SerializeField]
  private UILabel label;
  private const string windowsLogPath = "output_log.txt";
  private const string osxLogPath = "~/Library/Logs/Unity/Player.log";
  /// <summary>
  /// {0} is the company name and {1} the product name, both taken from Application.
  /// </summary>
  private const string linuxLogPathFormat = "~/.config/unity3d/{0}/{1}/Player.log";
  private bool usingChineseFont;

  private void OnEnable()
  {
    MonoBehaviourProxy.Execute(this.Initialize());
  }

  private IEnumerator Initialize()
  {
    while (!Manager<RROverseer>.Instance.IsRRInitializedForApplication)
      yield return null;
    // The flag is set for language codes containing "ru" or "zh" and is read only by
    // SpacesInserted.
    if (LocalizationManager.CurrentLanguageCode.Contains("ru") || LocalizationManager.CurrentLanguageCode.Contains("zh"))
      this.usingChineseFont = true;
    RuntimePlatform platform = Application.platform;
    string path;
    if (platform.IsOSX())
      path = osxLogPath;
    else if (platform.IsLinux())
      path = string.Format(linuxLogPathFormat, Application.companyName, Application.productName);
    else
      path = windowsLogPath;
    // The localized text takes {0} for the log path and {1} for the contact address.
    this.label.text = string.Format(this.sendCrashReportText.Value, path, "crashreports@studio.example");
  }

  /// <summary>
  /// With the flag set, adds a space after every character, so "log" becomes "l o g "; otherwise
  /// the input is returned as is.
  /// </summary>
  private string SpacesInserted(string nospaces)
  {
    string spacedText = nospaces;
    if (this.usingChineseFont)
      spacedText = nospaces.Aggregate<char, string>(string.Empty, (spaced, character) => spaced + character + ' ');
    return spacedText;
  }
}
