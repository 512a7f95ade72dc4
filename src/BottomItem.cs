/*
 * Draws one tab button of the bottom bar in its selected or unselected look. The owning page calls
 * Init once with the slot number, then calls SetState with the active page number on every tab
 * change, and the item compares the two numbers.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BottomItem : MonoBehaviour
{
    public Image btnImage;
    public Image iconImage;
    public GameObject btnText;
    /// <summary>
    /// Indexed by the slot number from Init, so valid slots run from 0 to 4.
    /// </summary>
    private List<string> iconList = new List<string>() { "icon-chengjiu", "icon-cj", "icon-zy", "icon-js", "icon-zb" };

    private int index;

    public void Init(int index)
    {
        this.index = index;
    }

    public void SetState(int pageIndex)
    {
        bool isSelected = index == pageIndex;

        string btnName = isSelected ? "btn-dl-h" : "btn-dl-l";
        btnImage.sprite = AtlasManager.Instance.GetSprite(AtlasType.UIAtlas, btnName);
        btnImage.SetNativeSize();

        // Unselected tabs use the same icon name with "2" appended, e.g. "icon-zy" becomes
        // "icon-zy2".
        string iconName = iconList[index];
        if (!isSelected)
        {
            iconName = $"{iconName}2";
        }
        iconImage.sprite = AtlasManager.Instance.GetSprite(AtlasType.UIAtlas, iconName);
        iconImage.SetNativeSize();

        float anchorY = isSelected ? 8 : 0;
        btnImage.rectTransform.anchoredPosition = new Vector2(0, anchorY);

        anchorY = isSelected ? 64 : 0;
        iconImage.rectTransform.anchoredPosition = new Vector3(0, anchorY, 0);

        // Copies the button's native size onto the item so the bar's layout matches the current
        // sprite.
        GetComponent<RectTransform>().sizeDelta = btnImage.GetComponent<RectTransform>().sizeDelta;
        btnText.SetActive(isSelected);

        if (isSelected)
        {
            Sequence seq = DOTween.Sequence();
            seq.Append(transform.DOScaleY(1.15f, 0.15f).SetEase(Ease.InQuad));
            seq.Append(transform.DOScaleY(1, 0.15f).SetEase(Ease.OutQuad));
        }
    }
}
