/*
 * A plain holder whose two fields stay null until the spawner assigns them, so they should be read
 * only after spawning.
 */
using UnityEngine;

/// <summary>
/// 角色模型的根：CharacterShowManager 生成模型后填入它的挂点控制和动画控制。
/// </summary>
public class CharacterInstance : MonoBehaviour
{
    [HideInInspector]
    public PlayerTransformControl tranControl;
    [HideInInspector]
    public AnimatorManager animManager;
}
