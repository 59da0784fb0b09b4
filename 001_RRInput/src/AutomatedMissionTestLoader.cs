/*
 * Sets the debug default game type to performance testing and then loads the "Ridge Rampage"
 * scene. The order matters, so that the scene starts in that mode.
 */
using System;
using BradaNo.Tools;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

public class AutomatedMissionTestLoader : MonoBehaviour {

	// Use this for initialization
	void Start () {
        RRDebug.DefaultGameType = RRGameMode.Type.PerformanceTesting;
        SceneManager.LoadScene("Ridge Rampage");
	}
	
	// Update is called once per frame
	void Update () {
	}
}
