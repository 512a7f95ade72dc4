/*
 * Obstacle that keeps base initialisation and overrides the per-frame update to do nothing.
 */
using UnityEngine;

public class FallDownObs : ObstacleBase 
{
    public override void InitData(int id)
    {
        base.InitData(id);
    }

	public override void OnUpdate (float deltaTime)
	{
	}
}
