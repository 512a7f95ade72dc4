/*
 * Moves a ball obstacle backward along z and spins its model, optionally after a drop from above.
 * When isFallDown is set, InitData hides the model and lifts the ball to its start height.
 * OnUpdate then waits until the player is within a configured z distance, shows the model, and
 * lowers the ball over time. It calls ShakeCamera on landing and only then lets the ball roll.
 */
using UnityEngine;

public class BallObs : ObstacleBase
{
    public Transform modelTran;
    public float moveSpeed = 0;
    [Header("是否从空中掉落")]
    public bool isFallDown;

    private bool hasFallDown = false;
    private float fallDownTime = 0;
    private float fallDownHeight = 0;
    private float gravity = 20;///重力系数
    private float totalFallDownTime = 1.4f;
    private float totalFallDownHeight;

    private bool isRunning = false;

    public float rollSpeed = 250f;

    public override void InitData(int id)
    {
        base.InitData(id);
        isMoving = moveSpeed > 0;
        hasFallDown = false;
        isRunning = false;
        fallDownTime = 0;
        fallDownHeight = 0;

        if (isFallDown)
        {
            modelTran.gameObject.SetActive(false);
            totalFallDownTime = 1.4f;
            // Uses gravity·t² rather than half of it: 20 × 1.4² = 39.2 units.
            totalFallDownHeight =  gravity * Mathf.Pow(totalFallDownTime, 2);
            transform.position = new Vector3(transform.position.x, totalFallDownHeight, transform.position.z);
        }
        else
        {
            modelTran.gameObject.SetActive(true);
        }
    }

    public virtual void ShakeCamera()
    {

    }

    public override void OnUpdate(float deltaTime)
    {
        if (isFallDown)
        {
            if (!hasFallDown)
            {
                Vector3 playerPos = PlayerController.Instance.transform.position;
                // Only the signed z gap is tested, so a ball behind the player also counts.
                if ((transform.position.z - playerPos.z) < SectionSettingData.Instance.fallDownDistance)
                {
                    modelTran.gameObject.SetActive(true);
                    hasFallDown = true;
                }
                return;
            }
            else
            {
                if (!isRunning)
                {
                    fallDownTime += deltaTime;
                    fallDownHeight = gravity * Mathf.Pow(fallDownTime, 2);
                    // Clamped so the last frame cannot take the ball below y 0.
                    float height = Mathf.Max(0, (totalFallDownHeight - fallDownHeight));
                    transform.position = new Vector3(transform.position.x, height, transform.position.z);
                    // Since height uses the same formula as the start height, both tests trip
                    // together once fallDownTime reaches 1.4.
                    if (fallDownTime >= totalFallDownTime || fallDownHeight >= totalFallDownHeight)
                    {
                        ShakeCamera();
                        isRunning = true;
                    }
                    return;
                }
            }
        }

        // Reached by balls that do not fall and by landed ones; a zero speed neither moves nor
        // spins the ball.
        if (moveSpeed == 0)
            return;
        transform.Translate(Vector3.back * moveSpeed * deltaTime);

        modelTran.Rotate(new Vector3(-rollSpeed * deltaTime, 0, 0));
    }
}
