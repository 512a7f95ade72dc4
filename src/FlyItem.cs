/*
 * Sets an item icon by looking up the prop's icon name in PropTypeData and its sprite in the UI
 * atlas; the enum overload casts to int, so both overloads resolve the same way.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class FlyItem : MonoBehaviour
	{
	public Image itemIcon;
		public void SetIcon(PropType propType)
		{
			var iconName = SingletonBase<PropTypeData>.Instance.GetIconName((int)propType);
		  itemIcon.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, iconName);
		}
		public void SetIcon(int propId)
		{
			var iconName = SingletonBase<PropTypeData>.Instance.GetIconName(propId);
			itemIcon.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, iconName);
		}
	}
