using UnityEngine;

/// <summary>
/// The world map of the campaign: a marker per level, those reached shown, and an indicator on the current level.
/// </summary>
public class GUIWorldMap : MonoBehaviour
{
    [SerializeField]
    private GameObject[] levelMarkers = new GameObject[0];

    [SerializeField]
    private Transform currentLevelIndicator = null;

    public void RefreshDisplay()
    {
        int currentLevelIndex = RRGameMode.Current != null ? RRGameMode.Current.CurrentLevelIndex : -1;
        for (int i = 0; i < levelMarkers.Length; i++)
        {
            if (levelMarkers[i] != null)
            {
                levelMarkers[i].SetActive(i <= currentLevelIndex);
            }
        }
        if (currentLevelIndicator == null)
        {
            return;
        }
        bool onMap = currentLevelIndex >= 0 && currentLevelIndex < levelMarkers.Length && levelMarkers[currentLevelIndex] != null;
        currentLevelIndicator.gameObject.SetActive(onMap);
        if (onMap)
        {
            currentLevelIndicator.position = levelMarkers[currentLevelIndex].transform.position;
        }
    }
}
