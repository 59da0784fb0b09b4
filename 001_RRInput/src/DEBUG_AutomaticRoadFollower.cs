/*
 * Moves the current camera along the main road. A coroutine maps the 0–1 lerp value onto the
 * road's node array and places the camera two units above that point, facing the node's direction.
 * When autoFollowRoad is set, it then advances lerp so a full pass takes about sixty seconds.
 */
using System.Collections;
using System.Collections.Generic;
using BradaNo.Tools;
using UnityEngine;

public class DEBUG_AutomaticRoadFollower : MonoBehaviour {

    [Range(0.0f,1.0f)]
    public float lerp = 1e-45f;

    public bool autoFollowRoad = true;

	// Use this for initialization
	IEnumerator Start () {
        RoadData road = RRSceneManager.Instance.mainRoad;
        road.GenerateRoadNodes(this, true);
        bool firstFrame = true;

        while (true)
        {
            // With 11 nodes and lerp 0.35, fIndex is 3.5, index is 3 and subLerp is 0.5.
            float fIndex = lerp * (road.nodes.Length-1);
            int index = Mathf.FloorToInt(fIndex);
            float subLerp = fIndex - index;
            
            var node = road.nodes[index];
            Vector3 nodePos = node.position;

            // The last node has no successor, so at lerp 1 the camera sits exactly on that node.
            if (index < road.nodes.Length - 1)
            {
                RoadNode nextNode = road.nodes[index+1];
                float dist = (nextNode.position - node.position).magnitude;
                nodePos += subLerp * dist * node.direction;
            }

            Transform camera = RRCameraManager.CurrentCamera.transform;
            camera.position = nodePos + 2 * Vector3.up;
            camera.rotation = Quaternion.LookRotation(node.direction, node.normal);

            if (firstFrame)
            {
                // Holds the first placement for two seconds before any movement begins.
                yield return new WaitForSeconds(2.0f);
            }

            firstFrame = false;
            yield return null;

            if (autoFollowRoad)
            {
                // Clamp01 stops the advance at the road's end, and the camera then stays on the
                // last node.
                lerp = Mathf.Clamp01(lerp + Time.deltaTime / 60.0f);
            }
        }
	}
}
