using UnityEngine;

/// <summary>
/// 需要对象池加载的物体
/// </summary>
[ExecuteInEditMode]
public class AddPoolItem : MonoBehaviour
{
}
