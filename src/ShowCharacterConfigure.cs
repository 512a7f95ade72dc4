/*
 * Serializable holder saved inside its owner, with a single scale float that is 1 unless set.
 */
using UnityEngine;

/// <summary>
/// 展示模型的位置、角度与缩放（PlayerPosData 中的各展示参数）。
/// </summary>
[System.Serializable]
public class ShowCharacterConfigure
{
    public Vector3 pos;
    public Vector3 rotation;
    public float scale = 1;
}
