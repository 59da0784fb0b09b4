using UnityEngine;
using UnityEngine.SocialPlatforms;

/*
 * Class to be used to manage all achievements
 */
public class RRAchievementManager : BradaNo.Tools.Manager<RRAchievementManager>, IAchievementUXHandler 
{
    [SerializeField] RRAchievementStore storage;

    static private System.Action<bool> bao;

    /// <summary>
    /// Whether the RR Achievement Manager is done with all setting up (Social, Steam Credentials, etc.)
    /// </summary>
    public bool IsRRInitialized { get; set; }

    /// <summary>
    /// Retrieves the achievement with the corresponding id
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public RRAchievement GetAchievementById( RRAchievement.AchievementIDs id )
    {
        return storage.GetAchievementById( id );
    }
    /// <summary>
    /// Retrieves the achievement with the corresponding id
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public RRAchievement GetAchievementById( string id )
    {
        string[] names = System.Enum.GetNames( typeof( RRAchievement.AchievementIDs ) );
        for( int i = 0; i < names.Length; ++i )
        {
            if( names[i] == id )
                return GetAchievementById( (RRAchievement.AchievementIDs) i );
        }
        return null;
    }

    /// <summary>
    /// Initializes RRAchievementManager social stuff and achievement set
    /// </summary>
    /// <returns> Returns false if it couldn't initialize completely </returns>
    public bool RRInitialize()
    {
        if( storage == null )
        {
            BradaNo.Tools.PDLogger.LogError( "Null storage reference." );
            return false;
        }

        if( RRDebug.Debug_DisableSteamAchievements )
        {
            return true;
        }

        storage.Initialize();

        return true;
    }
    /// <summary>
    /// Teardown of RRAchievementManager social stuff and achievement set
    /// </summary>
    /// <returns> Returns false if something happened </returns>
    public bool RRTeardown()
    {
        if( storage != null )
        {
            storage.Deinitialize();
        }

        return true;
    }

    /// <summary>
    /// Initializes this object
    /// </summary>
    protected override bool Awake()
    {
        if( !base.Awake() )
            return false;

        Login();

        return true;

    }
    /// <summary>
    /// Logs user in on Awake, as soon as it can
    /// </summary>
    public void Login()
    {
        if( !BradaNo.Tools.PlatformExtensions.SupportsSteam( Application.platform ) )
        {
            Social.localUser.Authenticate( ProcessAuthentication );
        }
    }

    #region SocialPlatforms
    /// <summary>
    /// Processes result of authentication of the user depending on whether successful or not
    /// </summary>
    /// <param name="success"> Whether it was successfully authneticated or not </param>
    private void ProcessAuthentication( bool success )
    {
        if( success )
        {
            BradaNo.Tools.PDLogger.Log( "Logged local user in successfully." );
            Social.LoadAchievements( ProcessLoadedAchievements );
        }
        else
        {
            BradaNo.Tools.PDLogger.LogWarning( "Wasn't able to log the local user in." );
        }
    }

    /// <summary>
    /// Processes the result of loading the achievements from the social platform onto the RRAchievementManager class instance
    /// </summary>
    /// <param name="achievements"> Achievements from the user loaded from the social platform </param>
    private void ProcessLoadedAchievements( IAchievement[] achievements )
    {
        if( achievements != null && achievements.Length > 0 )
        {
            for( int i = 0; i < achievements.Length; ++i )
            {
                RRAchievement ach = GetAchievementById( achievements[i].id );
                if( ach != null )
                {
                    ach.SetStatusFromGameService( achievements[i].completed );
                }
                else
                {
                    BradaNo.Tools.PDLogger.LogWarning( "Social service and local achievement data out of sync, couldn't find achievement with id " + achievements[i].id );
                }
            }
        }
        else
        {
            BradaNo.Tools.PDLogger.LogWarning( "Unable to load achievements through the social service." );
        }
    }
    #endregion

    #region IAchievementUXHandler
    /// <summary>
    /// Reports to the game service that an achievement has been achieved
    /// </summary>
    /// <param name="achievement"></param>
    public bool AchievementCompleted( RRAchievement achievement )
    {
        bool wasAchieved = achievement.IsAchieved;
        Social.ReportProgress( achievement.AchievementID.ToString(), 100, ( bool success ) => 
        {
            // Handle success or failure
            if( !success && !wasAchieved )
            {
                BradaNo.Tools.PDLogger.LogWarning( "Error reporting progress of the " + achievement.AchievementID + " achievement to the game service, reverting." );
                achievement.SetStatusFromGameService( false );
            }

        } );

        return true;
    }
    /// <summary>
    /// Reports progress of an achievement in the game service
    /// </summary>
    /// <param name="achievement"> Achievement to report progress on </param>
    /// <param name="progress"> Progress on acvhievement 0-100 (asumes max is 100 in the game services) </param>
    public void AchievementProgressing( RRAchievement achievement, float progress )
    {
        Social.ReportProgress( achievement.AchievementID.ToString(), progress, ( bool success ) => 
        {
        } );

    }
    #endregion
}
