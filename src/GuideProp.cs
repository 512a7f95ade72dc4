/*
 * Runs a tutorial trigger that turns its inputType into a GuidePanel step and shows it. Slow steps
 * slow time to 0.1, Start steps leave time running, and every other step freezes time and sets
 * IsPause.
 */
using UnityEngine;

public class GuideProp : PropBase 
{
	public PlayerInputType inputType = PlayerInputType.Left;

	public override void GetItem()
	{
		// GameLeftOperation is the fallback, so a Click whose GuideStepCount is neither 1 nor 9
		// shows the left-move step.
		var guideStep = GuideStep.GameLeftOperation;
		switch (inputType)
		{
            case PlayerInputType.Null:
                guideStep = GuideStep.GameStartOperation;
                break;
			case PlayerInputType.Left:
				guideStep = GuideStep.GameLeftOperation;
				break;
			case PlayerInputType.Right:
				guideStep = GuideStep.GameRightOperation;
				break;
			case PlayerInputType.Up:
				guideStep = GuideStep.GameUpOperation;
				break;
			case PlayerInputType.Down:
				guideStep = GuideStep.GameDownOperation;
				break;
			case PlayerInputType.Slow:
				guideStep = GuideStep.GameSlowOperation;
				SingletonBase<GameTime>.Instance.TimeScale = 0.1f;
				break;
			case PlayerInputType.Click:
				if(MonoSingletonBase<GuidePanel>.Instance.GuideStepCount == 1)
				{
					guideStep = GuideStep.FirstEnterStartGame;
				}
                else if (MonoSingletonBase<GuidePanel>.Instance.GuideStepCount == 9)
				{
					// For example, Click at GuideStepCount 9 picks HitMonsterTip, which sets
					// TimeScale to 0 and pauses the game before the panel is shown.
					guideStep = GuideStep.HitMonsterTip;
				}
				break;
		}

		if(guideStep != GuideStep.GameSlowOperation && guideStep != GuideStep.GameStartOperation)
		{
			SingletonBase<GameTime>.Instance.TimeScale = 0;
			SingletonBase<GameData>.Instance.IsPause = true;
		}
		MonoSingletonBase<GuidePanel>.Instance.Show(guideStep);
	}
}
