using UnityEngine;

/// <summary>
/// One named stat shown as a label and a bar filled from 0 to 1.
/// </summary>
public class GUIPlainStat : MonoBehaviour
{
    [SerializeField]
    private UILabel nameLabel = null;

    [SerializeField]
    private UIProgressBar valueBar = null;

    public void Initialize(string statName, float value)
    {
        nameLabel.text = statName;
        SetValue(value);
    }

    public void SetValue(float value)
    {
        valueBar.value = Mathf.Clamp01(value);
    }
}
