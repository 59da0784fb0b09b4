using System;
using UnityEngine;

/// <summary>
/// A game version, major.minor.patch.build, set in the Inspector (GeneralDataContainer.GameVersion).
/// </summary>
[Serializable]
public class VersionNumber
{
    [SerializeField] private int major;
    [SerializeField] private int minor;
    [SerializeField] private int patch;
    [SerializeField] private int build;

    public override string ToString()
    {
        return string.Format("{0}.{1}.{2}.{3}", major, minor, patch, build);
    }
}
