using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

/// <summary>
/// Helpers shared across the game: debug breaks, road node search, camera visibility, audio and store picks,
/// time and address formatting and a few small maths helpers.
/// </summary>
public static class RRUtility
{
    #region Debugging

    /// <summary>
    /// Pauses the editor (or a development build) right after a setup error was logged, so it gets noticed.
    /// A shipped build goes on.
    /// </summary>
    public static void ErrorPause()
    {
        if (RRDebug.IsEditorOrDebugBuild)
        {
            Debug.Break();
        }
    }

    /// <summary>
    /// Marks a point in the scene view with a cross of three lines, <paramref name="size"/> units from the point
    /// each way.
    /// </summary>
    public static void DrawPoint(Vector3 point, Color color, int size = 1)
    {
        Debug.DrawLine(point - Vector3.right * size, point + Vector3.right * size, color);
        Debug.DrawLine(point - Vector3.up * size, point + Vector3.up * size, color);
        Debug.DrawLine(point - Vector3.forward * size, point + Vector3.forward * size, color);
    }

    #endregion

    #region Objects

    /// <summary>
    /// Destroys an object whether the game is playing or the code runs in the editor (where only an immediate
    /// destroy works). Null is skipped.
    /// </summary>
    /// <param name="immediate">Destroy now rather than at the end of the frame while playing.</param>
    public static void UnifiedDestroy(Object obj, bool immediate)
    {
        if (obj == null)
        {
            return;
        }

        if (immediate || !Application.isPlaying)
        {
            Object.DestroyImmediate(obj);
        }
        else
        {
            Object.Destroy(obj);
        }
    }

    /// <summary>
    /// The index of the highest bit set in <paramref name="mask"/>; turns a one-layer LayerMask into its layer.
    /// 0 (the Default layer) when no bit is set.
    /// </summary>
    public static int GetHighestSetBit(int mask)
    {
        int bit = 0;
        uint bits = (uint)mask;
        while ((bits >>= 1) != 0)
        {
            bit++;
        }
        return bit;
    }

    #endregion

    #region Roads and cameras

    /// <summary>
    /// The index of the node nearest <paramref name="position"/> among nodes[firstIndex..lastIndex] (both included).
    /// </summary>
    public static int FindClosestRoadNode(Vector3 position, RoadNode[] nodes, int firstIndex, int lastIndex)
    {
        firstIndex = Mathf.Max(0, firstIndex);
        lastIndex = Mathf.Min(nodes.Length - 1, lastIndex);

        int closestIndex = firstIndex;
        float closestSqrDistance = float.MaxValue;
        for (int i = firstIndex; i <= lastIndex; i++)
        {
            float sqrDistance = (nodes[i].position - position).sqrMagnitude;
            if (sqrDistance < closestSqrDistance)
            {
                closestSqrDistance = sqrDistance;
                closestIndex = i;
            }
        }
        return closestIndex;
    }

    /// <summary>
    /// True when no player's camera shows the point: it is outside the view, behind the camera, beyond its far
    /// plane or farther than <paramref name="maxDistance"/>. Only the view is checked, not what hides the point.
    /// </summary>
    public static bool IsPointNotOnCamera_Simple(Vector3 point, float maxDistance = float.MaxValue)
    {
        List<Camera> cameras = new List<Camera>(4);
        if (RRGameMode.Current != null)
        {
            ReadOnlyCollection<RRPlayer> players = RRGameMode.Current.Players;
            for (int i = 0; i < players.Count; i++)
            {
                if (players[i] != null && players[i].rrCamera != null && players[i].rrCamera.Camera != null)
                {
                    cameras.Add(players[i].rrCamera.Camera);
                }
            }
        }
        if (cameras.Count == 0 && Camera.main != null)
        {
            cameras.Add(Camera.main);
        }

        for (int i = 0; i < cameras.Count; i++)
        {
            Camera camera = cameras[i];
            Vector3 viewportPoint = camera.WorldToViewportPoint(point);
            float drawDistance = Mathf.Min(maxDistance, camera.farClipPlane);
            if (viewportPoint.z > 0f && viewportPoint.z <= drawDistance
                && viewportPoint.x >= 0f && viewportPoint.x <= 1f
                && viewportPoint.y >= 0f && viewportPoint.y <= 1f)
            {
                return false;
            }
        }
        return true;
    }

    #endregion

    #region Picks

    /// <summary>
    /// One of the sources, chosen at random; null when there are none.
    /// </summary>
    public static AudioSource ChooseRandomAudioSource(this AudioSource[] audioSources)
    {
        if (audioSources == null || audioSources.Length == 0)
        {
            return null;
        }
        return audioSources[Random.Range(0, audioSources.Length)];
    }

    /// <summary>
    /// One of the store items, chosen at random; null when there are none.
    /// </summary>
    public static StoreItemBase GetStoreItem(List<StoreItemBase> storeItems)
    {
        if (storeItems == null || storeItems.Count == 0)
        {
            return null;
        }
        return storeItems[Random.Range(0, storeItems.Count)];
    }

    /// <summary>
    /// A random speed scale for scattered pieces, between 1 / <paramref name="spread"/> and
    /// <paramref name="spread"/>, so that they don't all fly off alike.
    /// </summary>
    public static float GlitchyWeirdHacky(float spread)
    {
        spread = Mathf.Max(1f, Mathf.Abs(spread));
        return Random.Range(1f / spread, spread);
    }

    #endregion

    #region Input

    /// <summary>
    /// The number of joysticks plugged in (the engine keeps an empty name where one was unplugged).
    /// </summary>
    public static int NumberOfJoysticks()
    {
        int count = 0;
        string[] names = Input.GetJoystickNames();
        for (int i = 0; i < names.Length; i++)
        {
            if (!string.IsNullOrEmpty(names[i]))
            {
                count++;
            }
        }
        return count;
    }

    #endregion

    #region Maths

    public static void MakePositive(ref float value)
    {
        value = Mathf.Abs(value);
    }

    public static void MakeNegative(ref float value)
    {
        value = -Mathf.Abs(value);
    }

    /// <summary>
    /// True when <paramref name="a"/> and <paramref name="b"/> are at most <paramref name="tolerance"/> apart.
    /// </summary>
    public static bool ValuesCloseTogether(float a, float b, float tolerance)
    {
        return Mathf.Abs(a - b) <= tolerance;
    }

    #endregion

    #region Time and text

    /// <summary>
    /// Waits in unscaled time, so it runs out while the game is paused (Time.timeScale 0). Yield it from a coroutine.
    /// </summary>
    public static IEnumerator WaitForRealSeconds(float seconds)
    {
        float endTime = Time.realtimeSinceStartup + seconds;
        while (Time.realtimeSinceStartup < endTime)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Minutes, seconds and tenths for a timer display, e.g. 83.46 gives "1:23.4". Negative times show as 0:00.0.
    /// </summary>
    public static string SecondsToGUIString_Tenths(float seconds)
    {
        int tenths = Mathf.FloorToInt(Mathf.Max(0f, seconds) * 10f);
        return string.Format("{0}:{1:00}.{2}", tenths / 600, tenths / 10 % 60, tenths % 10);
    }

    /// <summary>
    /// Dotted form of an IPv4 address held as a number with the first part in the high byte (as Steam gives it).
    /// </summary>
    public static string LongToIP(uint ip)
    {
        return string.Format("{0}.{1}.{2}.{3}", (ip >> 24) & 0xFF, (ip >> 16) & 0xFF, (ip >> 8) & 0xFF, ip & 0xFF);
    }

    #endregion
}
