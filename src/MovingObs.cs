/*
 * Obstacle that waits until the player is within the light distance, then plays its sound once and
 * moves backward along its own z axis every frame.
 */
using UnityEngine;

/// <summary>
/// 迎面驶来的障碍（如公交车）：角色进入 SectionSettingData.lightDistance 后开始朝角色移动并鸣笛。
/// </summary>
public class MovingObs : ObstacleBase
{
    public float moveSpeed = 10;

    private bool isStart;

    public override void InitData(int id)
    {
        base.InitData(id);
        isStart = false;
        // The inherited isMoving flag is true only when a positive speed is set.
        isMoving = moveSpeed > 0;
    }

    public override void OnUpdate(float deltaTime)
    {
        if (!isStart)
        {
            if (transform.position.z - PlayerController.Instance.selfTran.position.z > SectionSettingData.Instance.lightDistance)
            {
                return;
            }
            isStart = true;
            PlaySound();
        }
        transform.Translate(Vector3.back * moveSpeed * deltaTime);
    }

    public virtual void PlaySound()
    {
    }
}
