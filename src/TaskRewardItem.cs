/*
 * One reward slot in the task reward row. The slot for the current task, while tasks remain, is
 * full size with a coloured glow; others are 0.6 size, and slots before the current task, or all
 * of them once every task is finished, show the claimed marker. Jewel and capsule rewards get a
 * yellow backing, others blue.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TaskRewardItem : MonoBehaviour
{
    public Image iconImage;
    public Image bgImg;
    public Transform bgTran;
    public GameObject getGO;
    public Image lightImg;

    public void Init(int index, int curTaskId,string colorName)
    {
        if (index == curTaskId && !PlayerTaskData.Instance.FinishAll())
        {
            bgTran.localScale = Vector3.one;
        }
        else
        {
            bgTran.localScale = Vector3.one * 0.6f;
        }

        lightImg.gameObject.SetActive(index == curTaskId && !PlayerTaskData.Instance.FinishAll());
        // colorName picks the glow sprite variant, even while the glow is hidden.
        string lightName = string.Format("bg-fg-{0}", colorName);
        lightImg.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, lightName);

        getGO.SetActive(index < curTaskId || PlayerTaskData.Instance.FinishAll());

        string iconName = PropTypeData.Instance.GetIconName(TaskData.Instance.GetRewardType(index));
        iconImage.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, iconName);
        iconImage.SetNativeSize();

        PropType propType = (PropType)(TaskData.Instance.GetRewardType(index));
        string bgImgName = propType == PropType.Jewel || propType == PropType.Capsule ? "bg-daoju-huang" : "bg-daoju-lan";
        bgImg.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, bgImgName);
    }
}
