/*
 * Records a RectTransform's world position, local position, local scale and world rotation at
 * construction, as a fixed snapshot that later changes to the transform do not affect.
 */
using UnityEngine;


public class TweenRectransformData
{
    public Vector3 position;
    public Vector3 localPosition;
    public Vector3 localScale;
    public Quaternion rotation;
    

    public TweenRectransformData(RectTransform rt)
    {
        position = new Vector3(rt.position.x, rt.position.y, rt.position.z);
        localPosition = new Vector3(rt.localPosition.x, rt.localPosition.y, rt.localPosition.z);
        localScale = new Vector3(rt.localScale.x, rt.localScale.y, rt.localScale.z);
        rotation = new Quaternion(rt.rotation.x, rt.rotation.y, rt.rotation.z, rt.rotation.w);
    }

}
