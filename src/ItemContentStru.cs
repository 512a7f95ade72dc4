/*
 * Holds one parsed placement record: item id, prefab name, transform values and extra text.
 */
using UnityEngine;

public class ItemContentStru
{
    public string itemId;
    public string prefabName;
    public Vector3 position;
    public Vector3 eulerAngles;
    public Vector3 scale;
    public string otherInfo;
    public Transform parent;
}
