/*
 * Obstacle that relies entirely on ObstacleBase behaviour, adding nothing of its own.
 */
using UnityEngine;

public class CommonObs : ObstacleBase 
{

}
