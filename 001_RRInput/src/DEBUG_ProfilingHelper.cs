/*
 * Lets a tester switch between groups of child objects, change how many in each group are active,
 * and record fixed-length profiler captures to binary files. Awake gathers the children of each
 * non-empty toggle parent, switches them all on, then schedules each group to be applied once the
 * mission is actuated. OnGUI reads the arrow keys to change the group and count, and Return or
 * Backslash to start a sample or a stepped scaling run. Update counts each sample down and turns
 * profiling off when it ends. Groups are structs held by value, so every change is written back
 * into toggleGroups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using BradaNo.Tools;
using UnityEngine;
using UnityEngine.Profiling;
using UnityEngine.SceneManagement;

using Object = UnityEngine.Object;

public class DEBUG_ProfilingHelper : MonoBehaviour
{
    /// <summary>
    /// Only parentGameObject is serialized. The children array and active count are rebuilt in
    /// Awake.
    /// </summary>
    [Serializable]
    public struct ToggledGroup
    {
        public GameObject parentGameObject;
        [NonSerialized] public GameObject[] gameObjects;
        [NonSerialized] public int activeCount;
    }

    /// <summary>
    /// Index of the group that starts active, clamped in Awake to the groups actually built.
    /// </summary>
    public int defaultGroup;
    /// <summary>
    /// How many of the default group's children start active, clamped between zero and its child
    /// count.
    /// </summary>
    public int defaultCount;
    /// <summary>
    /// Entries that are null or have no children are skipped.
    /// </summary>
    public Transform[] toggleParents;

    /// <summary>
    /// Free text typed in the GUI and inserted into the sample file name.
    /// </summary>
    string additionalTestInfoTag = string.Empty;

    private int activeGroup;
    private ToggledGroup[] toggleGroups;

    /// <summary>
    /// Seconds per profiler capture. The scaling run waits one second longer than this between
    /// steps.
    /// </summary>
    private float sampleLength = 10.0f;

    /// <summary>
    /// Zero means no capture is running, and OnGUI only starts a new one in that state.
    /// </summary>
    private float sampleTimeRemaining;

    void Awake()
    {
        Debug.Log("STARTING PROFILING HELPER!!");
        int validGroups = 0;
        // A first pass counts the usable parents so the group array can be sized exactly.
        if (toggleParents != null)
        {
            for (int i = 0; i < toggleParents.Length; i++)
            {
                if (toggleParents[i] != null && toggleParents[i].childCount != 0)
                    validGroups++;
            }
        }

        if (validGroups > 0)
        {
            int index = 0;
            toggleGroups = new ToggledGroup[validGroups];
            activeGroup = Mathf.Clamp(defaultGroup, 0, toggleGroups.Length - 1);
            for (int i = 0; i < toggleParents.Length; i++)
            {
                if (toggleParents[i] != null && toggleParents[i].childCount != 0)
                {
                    var group = toggleGroups[index];
                    group.parentGameObject = toggleParents[i].gameObject;
                    Transform groupTransform = group.parentGameObject.transform;
                    group.gameObjects = new GameObject[groupTransform.childCount];
                    for (int j = 0; j < groupTransform.childCount; j++)
                    {
                        group.gameObjects[j] = groupTransform.GetChild(j).gameObject;
                    }

                    // Setting the count to the full length first switches every child on once,
                    // before the real count is chosen.
                    group.activeCount = group.gameObjects.Length;
                    ActivateGroup(group, true);
                    // Every group except the default one ends up with zero active children.
                    group.activeCount = 0;
                    if (index == activeGroup)
                    {
                        group.activeCount = Mathf.Clamp(defaultCount, 0, group.gameObjects.Length);
                    }

                    // index keeps changing after this iteration, so the closure needs its own copy
                    // for the comparison.
                    int finalIndex = index;
                    // Once RRMission.IsMissionActuated is true, the group is applied again, with
                    // its parent on only if it is the chosen group.
                    MonoBehaviourProxy.ExecuteUponCondition(()=>RRMission.IsMissionActuated, ()=>ActivateGroup(group, finalIndex==activeGroup));

                    // group is a struct copy, so the filled-in value has to be stored back into
                    // the array.
                    toggleGroups[index++] = group;
                }
            }
        }
        else
        {
            // Without usable parents, one empty placeholder group keeps OnGUI's indexing valid;
            // its parentGameObject stays null.
            toggleGroups = new ToggledGroup[1];
            toggleGroups[0].gameObjects = new GameObject[0];
        }
    }

    /// <summary>
    /// The active flag only sets the parent; the first activeCount children are enabled and the
    /// rest disabled. With activeCount 3 of 5 children, children 0–2 go on and 3–4 go off.
    /// Initialized participants are actuated or deactuated, cars are handled the same way, and
    /// plain objects are simply toggled.
    /// </summary>
    private static void ActivateGroup(ToggledGroup group, bool active)
    {
        group.parentGameObject.SetActive(active);
        for (int i = 0; i < group.gameObjects.Length; i++)
        {
            GameObject member = group.gameObjects[i];
            RRParticipant participant = member.GetComponent<RRParticipant>();
            if (participant != null && participant.IsParticipantRRInitialized)
            {
                if (i < group.activeCount)
                {
                    participant.gameObject.SetActive(true);
                    // The object is activated before it is actuated, and when turning off it is
                    // deactuated before it is disabled.
                    participant.RRActuateParticipant();
                }
                else
                {
                    participant.RRDeactuateParticipant();
                    participant.gameObject.SetActive(false);
                }
            }
            else
            {
                RRCar car = member.GetComponent<RRCar>();
                if (car != null)
                {
                    if (!car.IsCarRRInitialized)
                    {
                        if (RRGameMode.Current != null)
                        {
                            // An uninitialized car is initialized only when a current game mode
                            // exists; otherwise it is left untouched.
                            car.RRInitializeCar(null);
                        }
                        else
                        {
                            continue;
                        }
                    }

                    if (i < group.activeCount)
                    {
                        car.gameObject.SetActive(true);
                        car.RRActuateCar();
                    }
                    else
                    {
                        car.RRDeactuateCar();
                        car.gameObject.SetActive(false);
                    }
                }
                else
                {
                    group.gameObjects[i].SetActive(i < group.activeCount);
                }
            }
        }
    }

    void OnGUI()
    {
        GUILayout.BeginVertical(GUI.skin.button);
        
        GUILayout.Space(40);
        GUILayout.Label("Up/Down to change test group\n" +
                        "Left/Right to change number of enabled objects\n" +
                        "Enter to take profiler sample\n" +
                        "DO NOT MOVE PLAYER OR CAMERA!");

        GUILayout.BeginHorizontal();
        GUILayout.Label("Additional Test Info", GUILayout.Width(150));
        additionalTestInfoTag = GUILayout.TextField(additionalTestInfoTag);
        GUILayout.EndHorizontal();

        // A local copy; any change must be written back into toggleGroups.
        var group = toggleGroups[activeGroup];

        GUILayout.BeginHorizontal();
        GUILayout.Label("Active Group", GUILayout.Width(150));
        GUILayout.Label(group.parentGameObject.NullSafeName());
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        GUILayout.Label("Active Objects", GUILayout.Width(150));
        GUILayout.Label(group.activeCount.ToString());
        GUILayout.EndHorizontal();

        if (Event.current.type == EventType.KeyDown)
        {
            int currentGroup = activeGroup;
            if (Event.current.keyCode == KeyCode.UpArrow)
            {
                currentGroup--;
            }

            if (Event.current.keyCode == KeyCode.DownArrow)
            {
                currentGroup++;
            }

            // Up and down step the group index, which is passed through PDUtility.Wrap over 0 to
            // the last group.
            currentGroup = PDUtility.Wrap(currentGroup, 0, toggleGroups.Length - 1);

            if (currentGroup != activeGroup)
            {
                // The old group is applied with its parent off before the new group is applied.
                ActivateGroup(group, false);
                activeGroup = currentGroup;
                group = toggleGroups[activeGroup];
                ActivateGroup(group, true);
            }

            var currentCount = group.activeCount;
            if (Event.current.keyCode == KeyCode.LeftArrow)
            {
                currentCount--;
            }

            if (Event.current.keyCode == KeyCode.RightArrow)
            {
                currentCount++;
            }

            // The count range runs from zero up to and including the child count, so every child
            // can be active.
            currentCount = PDUtility.Wrap(currentCount, 0, group.gameObjects.Length);

            if (currentCount != group.activeCount)
            {
                group.activeCount = currentCount;
                ActivateGroup(group, true);
                // Stores the changed count, since group is a copy.
                toggleGroups[activeGroup] = group;
            }

            // Return and Backslash only start something while no capture is running.
            if (sampleTimeRemaining == 0.0f)
            {
                if (Event.current.keyCode == KeyCode.Return)
                {
                    BeginSample();
                    GUILayout.EndVertical();
                    return;
                }
                else if (Event.current.keyCode == KeyCode.Backslash)
                {
                    StartCoroutine(ScalingTestCoroutine());
                    GUILayout.EndVertical();
                    return;
                }
            }
        }

        if (sampleTimeRemaining > 0.0f)
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label("Remaining Sample Time");
            GUILayout.Label(sampleTimeRemaining.ToString("N2"));
            GUILayout.EndHorizontal();
        }

        GUILayout.EndVertical();
    }

    void Update()
    {
        if (sampleTimeRemaining > 0.0f)
        {
            sampleTimeRemaining -= Time.deltaTime;
            if (sampleTimeRemaining <= 0.0f)
            {
                sampleTimeRemaining = 0.0f;
                // Stops the binary log and clears the log file before disabling the profiler.
                Profiler.enableBinaryLog = false;
                Profiler.logFile = null;
                Profiler.enabled = false;
            }
        }
    }

    void BeginSample()
    {
        var group = toggleGroups[activeGroup];
        string path;
        // The file name starts with the current mission's name, or with the active scene's name
        // when there is no mission.
        if (RRGameMode.Current != null && RRGameMode.Current.CurrentMission != null)
        {
            path = RRGameMode.Current.CurrentMission.Name.Value;
        }
        else
        {
            path = SceneManager.GetActiveScene().name;
        }

        // Zero-pads the count to the digit width of the group size: 12 children gives "D2", so a
        // count of 5 prints "05".
        int maxGroupDigits = group.gameObjects.Length.ToString().Length;
        string printFormat = $"D{maxGroupDigits}";

        // Fields are joined by underscores under the relative "Profiling Samples" folder and end
        // with a timestamp, so repeated runs don't collide.
        string filePath =
            $"Profiling Samples/{path}_{SystemInfo.deviceName}_{additionalTestInfoTag}_{(group.parentGameObject != null ? group.parentGameObject.name : string.Empty)}_{group.activeCount.ToString(printFormat)}_{(Application.isEditor ? "Editor" : "Build")}_{sampleLength}_{DateTime.Now.ToString("MMddyy_HHmmss")}.psample";

        var fileInfo = new FileInfo(filePath);
        var directory = fileInfo.Directory;
        // If the directory cannot be created, the error is logged and no capture starts.
        if (!directory.Exists)
        {
            try
            {
                directory.Create();
            }
            catch (Exception e)
            {
                PDLogger.LogError(this, $"Failed to create sample file directory: {e.Message}");
                return;
            }
        }

        // The timer is set here, and Update turns the profiler off when it reaches zero.
        sampleTimeRemaining = sampleLength;
        Profiler.logFile = filePath;
        Profiler.enableBinaryLog = true;
        Profiler.enabled = true;
    }

    IEnumerator ScalingTestCoroutine()
    {
        // Starting at -1 makes the first increment give 0, so the run goes from none active to all
        // active. With 4 children it takes five samples, at counts 0 to 4.
        toggleGroups[activeGroup].activeCount = -1;

        while (toggleGroups[activeGroup].activeCount < toggleGroups[activeGroup].gameObjects.Length)
        {
            toggleGroups[activeGroup].activeCount++;
            ActivateGroup(toggleGroups[activeGroup], true);
            // Waits three seconds before each capture, then sampleLength plus one second so the
            // previous capture has ended before the next step.
            yield return new WaitForSeconds(3.0f);
            BeginSample();
            yield return new WaitForSeconds(sampleLength+1.0f);
        }
    }
}
