using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Script that is responsible for deciding whether ai should wide-steer, left-steer, or right-steer, to avoid other bikers and obstacles
/// </summary>
public class BikeAICollisionAvoidance : MonoBehaviour
{
    #region Cached References

    [SerializeField]
    private AIBikeController thisBikesAI;

    private Rigidbody thisBikeRigidbody;

	#endregion
	
    #region Lists of obstructions ai may collide into

    private List<RRCar> cars = new List<RRCar>();

    private List<Collider> obstacles = new List<Collider>();

    #endregion

    private void Start()
    {
        //Abort if this is an online game
        if (OnlineMultiplayerController.onlineModeOn)
        {
            Destroy(this);
            return;
        }

        thisBikeRigidbody = thisBikesAI.bikeScript.Rigidbody;
    }

    private void OnTriggerEnter(Collider other)
    {
        //If this bike isn't an ai AND it isn't actuated, don't do anything
        if (!thisBikesAI.IsBikeAIRRActuated)
        {
            return;
        }

        if (other.GetComponent<TAGObstacleInRoad>() != null && !obstacles.Contains(other))
        {
            obstacles.Add(other);
            UpdateCollisionBehavior();
            return;
        }

        if (other.attachedRigidbody == null)
        {
            return;
        }

        RRCar colliderCarReference = other.attachedRigidbody.GetComponent<RRCar>();

        if (colliderCarReference != null && !cars.Contains(colliderCarReference))
        {
            cars.Add(colliderCarReference);
            UpdateCollisionBehavior();
        }
    }

    private void OnTriggerExit(Collider other)
    {
        //If this bike isn't an ai AND it isn't actuated, don't do anything
        if (!thisBikesAI.IsBikeAIRRActuated)
        {
            return;
        }

		//Obstacle removal
        if (other.GetComponent<TAGObstacleInRoad>() != null)
        {
            obstacles.Remove(other);

            //If we don't have cars in awareness range as well then tell the ai collision avoidance state that nothing is in our awareness range
            //If we do have cars in awareness range, we don't want to tell the state it is because the state would forget about the cars in awareness range
            if (obstacles.Count == 0)
            {
                thisBikesAI.forwardRayCastResults.NonCarColliderThatIsInFrontOfUs = null;

                if (cars.Count == 0)
                {
                    thisBikesAI.forwardRayCastResults.DirectInFrontHit = false;
                    thisBikesAI.forwardRayCastResults.CarThatIsInFrontOfUs = null;
                }
            }
            return;
        }

        //Car removal
        if (other.attachedRigidbody == null)
        {
            return;
        }

        RRCar colliderCarReference = other.attachedRigidbody.GetComponent<RRCar>();

        if (colliderCarReference != null)
        {
            cars.Remove(colliderCarReference);
        }

        //If we don't have obstacles in awareness range as well then tell the ai collision avoidance state that nothing is in our awareness range
        //If we do have obstacles in awareness range, we don't want to tell the state it is because the state would forget about the obstacles in awareness range
        if (cars.Count == 0)
        {
            thisBikesAI.forwardRayCastResults.CarThatIsInFrontOfUs = null;

            if (obstacles.Count == 0)
            {
                thisBikesAI.forwardRayCastResults.DirectInFrontHit = false;
                thisBikesAI.forwardRayCastResults.NonCarColliderThatIsInFrontOfUs = null;
            }
        }
        else
        {
            UpdateCollisionBehavior();
        }
    }

    /// <summary>
    /// Determines the closest RRCar to the ai (as well as the closest non-car collider)
    /// This will be the car that is in front of us that we must react to and avoid
    /// </summary>
    /// <returns> The car that we are about to collide into </returns>
    private RRCar WhichCarIsGoingToHitUs(out Collider closestObstacle)
    {
        closestObstacle = null;

        //Start with no closest distance found yet
        float closestSqrDistance = float.MaxValue;
        int indexProba = 0;

        //iterate through all things that we collided with
        for (int i = 0; i < cars.Count; i++)
        {
            //check if the car is destroyed before trying to access its transform
            if (cars[i] != null && (cars[i].Rigidbody.position - thisBikeRigidbody.position).sqrMagnitude < closestSqrDistance)
            {
                closestSqrDistance = (cars[i].Rigidbody.position - thisBikeRigidbody.position).sqrMagnitude;
                indexProba = i;
            }
        }

        RRCar aiWillCollideIntoCar = null;

        //Only assign to the car collision if we actually collided with a car
        if (cars.Count != 0)
        {
            aiWillCollideIntoCar = cars[indexProba];
        }

        //Same process once again but with obstacles over cars
        indexProba = 0;
        bool ObstacleIsClosestToUs = false;

        //iterate through all things that we collided with
        for (int i = 0; i < obstacles.Count; i++)
        {
            float currentSqrDistance = (obstacles[i].transform.position - thisBikeRigidbody.position).sqrMagnitude;

            if (currentSqrDistance < closestSqrDistance)
            {
                ObstacleIsClosestToUs = true;
                closestSqrDistance = currentSqrDistance;
                indexProba = i;
            }
        }

        if (ObstacleIsClosestToUs)
        {
            closestObstacle = obstacles[indexProba];
            return null;
        }

        return aiWillCollideIntoCar;
    }

    /// <summary>
    /// Handles the steering of the bike when we hit something
    /// </summary>
    private void UpdateCollisionBehavior()
    {
        //Don't do anything there are no cars or obstacles within range
        if (cars.Count == 0 && obstacles.Count == 0)
        {
            return;
        }

        RRCar carInFrontOfUs;

        Collider closestObstacle = null;

        //Check if one of the cars is closer to us than any of the obstacles
        carInFrontOfUs = WhichCarIsGoingToHitUs(out closestObstacle);

        //Regardless of whether an obstacle or a car is closer, pass in that we have something in our awareness range
        thisBikesAI.forwardRayCastResults.DirectInFrontHit = true;

        if (closestObstacle == null)
        {
            thisBikesAI.forwardRayCastResults.CarThatIsInFrontOfUs = carInFrontOfUs;
        }
        else
        {
            thisBikesAI.forwardRayCastResults.NonCarColliderThatIsInFrontOfUs = closestObstacle;
        }

        thisBikesAI.UpdateBikeControls(true);
    }
}

/// <summary>
/// Script that is responsible for deciding whether ai should wide-steer, left-steer, or right-steer, to avoid other bikers and obstacles
/// </summary>
public class BikeAICollisionAvoidanceOnline : MonoBehaviour
{
    #region Cached References

    [SerializeField]
    private OnlineAiBikeController thisBikesAI;

    private Rigidbody thisBikeRigidbody;

    #endregion

    #region Lists of obstructions ai may collide into

    private List<RRCar> cars = new List<RRCar>();

    private List<Collider> obstacles = new List<Collider>();

    #endregion

    private void Start()
    {
        //Abort if this is not an online game
        if (!OnlineMultiplayerController.onlineModeOn)
        {
            Destroy(this);
            return;
        }

        //Abort if this is not an ai
        if (!thisBikesAI.bikeScript.AssociatedActor.IsOnlineAI)
        {
            Destroy(this);
            return;
        }

        thisBikeRigidbody = thisBikesAI.bikeScript.Rigidbody;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!thisBikesAI.IsRRInitialized)
        {
            return;
        }

        if (other.GetComponent<TAGObstacleInRoad>() != null && !obstacles.Contains(other))
        {
            obstacles.Add(other);
            UpdateCollisionBehavior();
            return;
        }

        if (other.attachedRigidbody == null)
        {
            return;
        }

        RRCar colliderCarReference = other.attachedRigidbody.GetComponent<RRCar>();

        if (colliderCarReference != null && !cars.Contains(colliderCarReference))
        {
            cars.Add(colliderCarReference);
            UpdateCollisionBehavior();
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (!thisBikesAI.IsRRInitialized)
        {
            return;
        }

        //Obstacle removal
        if (other.GetComponent<TAGObstacleInRoad>() != null)
        {
            obstacles.Remove(other);

            //If we don't have cars in awareness range as well then tell the ai collision avoidance state that nothing is in our awareness range
            //If we do have cars in awareness range, we don't want to tell the state it is because the state would forget about the cars in awareness range
            if (obstacles.Count == 0)
            {
                thisBikesAI.forwardRayCastResults.NonCarColliderThatIsInFrontOfUs = null;

                if (cars.Count == 0)
                {
                    thisBikesAI.forwardRayCastResults.DirectInFrontHit = false;
                    thisBikesAI.forwardRayCastResults.CarThatIsInFrontOfUs = null;
                }
            }
            return;
        }

        //Car removal
        if (other.attachedRigidbody == null)
        {
            return;
        }

        RRCar colliderCarReference = other.attachedRigidbody.GetComponent<RRCar>();

        if (colliderCarReference != null)
        {
            cars.Remove(colliderCarReference);
        }

        //If we don't have obstacles in awareness range as well then tell the ai collision avoidance state that nothing is in our awareness range
        //If we do have obstacles in awareness range, we don't want to tell the state it is because the state would forget about the obstacles in awareness range
        if (cars.Count == 0)
        {
            thisBikesAI.forwardRayCastResults.CarThatIsInFrontOfUs = null;

            if (obstacles.Count == 0)
            {
                thisBikesAI.forwardRayCastResults.DirectInFrontHit = false;
                thisBikesAI.forwardRayCastResults.NonCarColliderThatIsInFrontOfUs = null;
            }
        }
        else
        {
            UpdateCollisionBehavior();
        }
    }

    /// <summary>
    /// Determines the closest RRCar to the ai (as well as the closest non-car collider)
    /// This will be the car that is in front of us that we must react to and avoid
    /// </summary>
    /// <returns> The car that we are about to collide into </returns>
    private RRCar WhichCarIsGoingToHitUs(out Collider closestObstacle)
    {
        closestObstacle = null;

        //Start with no closest distance found yet
        float closestSqrDistance = float.MaxValue;
        int indexProba = 0;

        //iterate through all things that we collided with
        for (int i = 0; i < cars.Count; i++)
        {
            //check if the car is destroyed before trying to access its transform
            if (cars[i] == null)
            {
                continue;
            }

            float currentSqrDistance = (cars[i].Rigidbody.position - thisBikeRigidbody.position).sqrMagnitude;

            if (currentSqrDistance < closestSqrDistance)
            {
                closestSqrDistance = currentSqrDistance;
                indexProba = i;
            }
        }

        RRCar aiWillCollideIntoCar = null;

        //Only assign to the car collision if we actually collided with a car
        if (cars.Count != 0)
        {
            aiWillCollideIntoCar = cars[indexProba];
        }

        //Same process once again but with obstacles over cars
        indexProba = 0;
        bool ObstacleIsClosestToUs = false;

        //iterate through all things that we collided with
        for (int i = 0; i < obstacles.Count; i++)
        {
            float currentSqrDistance = (obstacles[i].transform.position - thisBikeRigidbody.position).sqrMagnitude;

            if (currentSqrDistance < closestSqrDistance)
            {
                ObstacleIsClosestToUs = true;
                closestSqrDistance = currentSqrDistance;
                indexProba = i;
            }
        }

        if (ObstacleIsClosestToUs)
        {
            closestObstacle = obstacles[indexProba];
            return null;
        }

        return aiWillCollideIntoCar;
    }

    /// <summary>
    /// Handles the steering of the bike when we hit something
    /// </summary>
    private void UpdateCollisionBehavior()
    {
        //Don't do anything there are no cars or obstacles within range
        if (cars.Count == 0 && obstacles.Count == 0)
        {
            return;
        }

        //Additional abortion clause beyond just not being initialized just in case
        if (thisBikeRigidbody == null)
        {
            return;
        }

        RRCar carInFrontOfUs;

        Collider closestObstacle = null;

        //Check if one of the cars is closer to us than any of the obstacles
        carInFrontOfUs = WhichCarIsGoingToHitUs(out closestObstacle);

        //Regardless of whether an obstacle or a car is closer, pass in that we have something in our awareness range
        thisBikesAI.forwardRayCastResults.DirectInFrontHit = true;

        if (closestObstacle == null)
        {
            thisBikesAI.forwardRayCastResults.CarThatIsInFrontOfUs = carInFrontOfUs;
        }
        else
        {
            thisBikesAI.forwardRayCastResults.NonCarColliderThatIsInFrontOfUs = closestObstacle;
        }

        thisBikesAI.UpdateBikeControls(true);
    }
}
