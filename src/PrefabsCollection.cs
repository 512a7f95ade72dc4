using UnityEngine;

/// <summary>
/// 预制体集合
/// </summary>
[ExecuteInEditMode]
public class PrefabsCollection : MonoBehaviour {

}
