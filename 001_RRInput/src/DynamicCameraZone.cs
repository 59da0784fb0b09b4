/*
 * Tracks which bikes are inside this object's trigger using two lists kept index-aligned, one of
 * transforms and one of bikes. A dynamic camera can prune bikes that are gone, knocked off or
 * dead, and then ask for the bike farthest from this object's position. Both lists are cleared
 * when a level loads.
 */
using UnityEngine;
using System.Collections.Generic;
using BradaNo.Tools;


public class DynamicCameraZone : MonoBehaviour{
  GameObject thingThatEnteredTriggerDEBUG;
  Transform mostRecentBikeTransformToEnter;
  /// <summary>
  /// Parallel to RRBikesInTriggerZone: every add and remove touches both at the same index, which
  /// the pruning loop relies on.
  /// </summary>
  List<Transform> bikeTransformsInTriggerZone = new List<Transform>();
  List<RRBike> RRBikesInTriggerZone = new List<RRBike>();

  void OnLevelWasLoaded(){
    RRBikesInTriggerZone.Clear();
    bikeTransformsInTriggerZone.Clear();
  }

  //check if the riders are in the trigger
  void OnTriggerEnter(Collider thingThatEnteredTrigger){
    RRBike bike = null;
    if((bike = thingThatEnteredTrigger.GetComponent<RRBike>()) != null){
      mostRecentBikeTransformToEnter = bike.transform;

      // A bike that enters again while already tracked is not added twice, though it still becomes
      // the most recent entrant.
      if(!bikeTransformsInTriggerZone.Contains(mostRecentBikeTransformToEnter)){
        bikeTransformsInTriggerZone.Add(mostRecentBikeTransformToEnter);
        RRBikesInTriggerZone.Add(bike);
      }
      
    }
  }
  //check if the riders are no longer in the trigger
  void OnTriggerExit(Collider thingThatExitedTrigger){
    RRBike bike = null;
    if((bike = thingThatExitedTrigger.GetComponent<RRBike>()) != null){

      // Removing a bike that was never tracked leaves both lists unchanged.
      bikeTransformsInTriggerZone.Remove(bike.transform);
      RRBikesInTriggerZone.Remove(bike);

    }
  }
  
  //call this from our dynamic camera if we use zones
  public void CheckForFallenAndDeadBikersInZone(){
    if(bikeTransformsInTriggerZone.Count == 0){
      return;
    }

    for(int i = 0; i < RRBikesInTriggerZone.Count; i++){
      // The null test comes first so a destroyed bike is dropped without dereferencing it.
      if(RRBikesInTriggerZone[i] == null || RRBikesInTriggerZone[i].IsKnockedOffBike || !RRBikesInTriggerZone[i].AssociatedActor.HealthTracker.isAlive){
        bikeTransformsInTriggerZone.RemoveAt(i);
        RRBikesInTriggerZone.RemoveAt(i);
        // Stepping back re-checks the element that shifted into this index; with three bikes and
        // the middle one fallen, the former third bike is checked next at index 1.
        i--;
        continue;
      }
    }

  }


  /// <summary>
  /// Returns null when no bikes are tracked or all tracked transforms are destroyed; on equal
  /// distances the earlier bike wins, and a bike exactly at this object's position is never chosen
  /// because distance must exceed zero.
  /// </summary>
  public Transform GetFarthestBikeInTriggerZone(){
    if(bikeTransformsInTriggerZone.Count > 0){
      float bikerDistanceFromAnchor = 0;
      float farthestBikerDistanceFromAnchor = 0;

      Transform farthestBiker = null;
      for (int i = 0; i < bikeTransformsInTriggerZone.Count; i++) {
        if(bikeTransformsInTriggerZone[i]){
          bikerDistanceFromAnchor = (transform.position - bikeTransformsInTriggerZone[i].position).magnitude;
          
          if(bikerDistanceFromAnchor > farthestBikerDistanceFromAnchor){
            farthestBikerDistanceFromAnchor = bikerDistanceFromAnchor;
            farthestBiker = bikeTransformsInTriggerZone[i];
          }
        }
      }

      return farthestBiker;
    }else{
      return null;
    }
  }
}
