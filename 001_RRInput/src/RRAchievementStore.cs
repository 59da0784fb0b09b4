using UnityEngine;

public class RRAchievementStore : ScriptableObject
{
    // Array of all achievements
    [SerializeField] RRAchievement[] achievements;
    /// <summary>
    /// Array of all achievements
    /// </summary>
    public RRAchievement[] Achievements { get { return achievements; } }

    // Retrieves an achievement from opints to it's id
    public RRAchievement GetAchievementById( RRAchievement.AchievementIDs id )
    {
        for( int i = 0; i < achievements.Length; ++i )
        {
            if( achievements[i].AchievementID == id )
                return achievements[i];
        }
        BradaNo.Tools.PDLogger.LogError( "Couldn't find achievement data for type " + id.ToString() );
        return null;
    }

    /// <summary>
    /// Initializes the Achievement set and all the references to the different achievements
    /// </summary>
    public void Initialize()
    {
        for( int i=0; i < achievements.Length; ++i )
        {
            Debug.Log( string.Format( "Achievement {0} is being intialized" , achievements[i].ToString()) );
            achievements[i].Initialize();
        }
    }
    /// <summary>
    /// Deinitializes the achievements
    /// </summary>
    public void Deinitialize()
    {
        for( int i=0; i < achievements.Length; ++i )
        {
            Debug.Log( string.Format( "Achievement {0} is being Deinitialized", achievements[i].ToString() ) );
            achievements[i].Deinitialize();
        }
    }
}
