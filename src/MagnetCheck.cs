/*
 * Resizes the character's trigger box between a small range and a magnet-sized range, and calls
 * Magnet on coin props that enter it.
 */
using UnityEngine;

/// <summary>
/// 角色身上的吸附范围（触发盒）：进入范围的能量币被吸向角色。平时范围很小（贴身吸附），磁铁生效时变大。
/// </summary>
[RequireComponent(typeof(BoxCollider))]
public class MagnetCheck : MonoBehaviour
{
    public enum MType
    {
        Normal,
        Big,
    }

    [Header("普通范围")]
    public Vector3 normalSize = new Vector3(2.4f, 2, 1);
    [Header("磁铁范围（能量币离角色 10 以内才会被吸过来，见 CoinProp）")]
    public Vector3 bigSize = new Vector3(7, 4, 8);

    public void SetType(MType mType)
    {
        BoxCollider box = GetComponent<BoxCollider>();
        Vector3 size = mType == MType.Big ? bigSize : normalSize;
        box.size = size;
        // 范围从角色脚下向前展开
        box.center = new Vector3(0, size.y / 2, size.z / 2);
    }

    private void OnTriggerEnter(Collider col)
    {
        // The collider may sit on a child of the coin, so the search walks up the hierarchy;
        // inactive coins are ignored.
        CoinProp coin = col.GetComponentInParent<CoinProp>();
        if (coin != null && coin.gameObject.activeSelf)
        {
            coin.Magnet();
        }
    }
}
