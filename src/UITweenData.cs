/*
 * Snapshots a transform's local position, scale and Euler angles, plus its anchored position when
 * it has a RectTransform, so tweens can read or restore the original values.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UITweenData
{
    public bool isInit;
    public Transform transform;
    public Vector2 oriLocalPos;
    public Vector2 oriLocalScale;
    public Vector2 oriAnchorPos;
    public Vector3 LocalAngles;
    public RectTransform rtTrasform;

    public GameObject jingDuEff;
    public UITweenData(Transform tf)
    {
        this.transform = tf;
        oriLocalPos = new Vector2(tf.localPosition.x, tf.localPosition.y);
        oriLocalScale = new Vector2(tf.localScale.x, tf.localScale.y);
        LocalAngles = new Vector3(tf.localEulerAngles.x, tf.localEulerAngles.y, tf.localEulerAngles.z);
        rtTrasform = tf.GetComponent<RectTransform>();
        if (rtTrasform != null)
        {
            oriAnchorPos = rtTrasform.anchoredPosition;
        }
    }

    /// <summary>
    /// Recaptures position, scale and angles from the current state, but leaves oriAnchorPos at its
    /// constructor value.
    /// </summary>
    public void UpdateData()
    {
        var tf = transform;
        oriLocalPos = new Vector2(tf.localPosition.x, tf.localPosition.y);
        oriLocalScale = new Vector2(tf.localScale.x, tf.localScale.y);
        LocalAngles = new Vector3(tf.localEulerAngles.x, tf.localEulerAngles.y, tf.localEulerAngles.z);
    }

    public Vector2 GetOriPos()
    {
        return new Vector2(oriLocalPos.x, oriLocalPos.y);
    }

    public Vector2 GetOriScale()
    {
        return new Vector2(oriLocalScale.x, oriLocalScale.y);
    }

    public Vector2 GetOriAnchorPos()
    {
        return new Vector2(oriAnchorPos.x, oriAnchorPos.y);
    }

    /// <summary>
    /// Restores only the local position; the Vector2 converts to a Vector3 with z set to 0.
    /// </summary>
    public void ResetPos()
    {
        this.transform.localPosition = new Vector2(oriLocalPos.x, oriLocalPos.y);
    }

}
