/*
 * Serializable holder saved inside its owner; the field of view is 60 unless set.
 */
using UnityEngine;

/// <summary>
/// 一个镜头的位置、角度与视野（CameraPosData 中的各镜头参数）。
/// </summary>
[System.Serializable]
public class ShowCameraConfigure
{
    public Vector3 showPos;
    public Vector3 showRotation;
    public float showFieldOfView = 60;
}
