using UnityEngine;

/// <summary>
/// Second name of the MonoBehaviour singleton base (TrackPointMgr uses it); Instance is
/// MonoSingletonBase's.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoSingletonBase<T> where T : MonoBehaviour
{
}
