/*
 * Moves a city container, a TV object, role and equip objects and a cloud pair with DOTween tweens
 * as the home pages change and the player steps between cities. ShowPage picks an x offset and
 * which objects are visible. On the city page it tweens the container toward the current city, or
 * toward the highest city (capped at 3) when requested. Any other page calls SetToCur, which snaps
 * everything back to the current city's main-page layout. MoveToNext and MoveToPre step a shared
 * index between 0 and 3, tween the container, and run a cloud split-and-rejoin sequence.
 */
using DG.Tweening;
using UnityEngine;

public class CityController : MonoSingletonBase<CityController>
{
    public Transform cityContainer;
    public Transform tvTran;
    public Transform roleTran;
    public Transform equipTran;
    public Transform cloudTran;
    public Transform leftTran;
    public Transform rightTran;

    /// <summary>
    /// Kept so that a new step or a reset can kill the cloud sequence that is still running.
    /// </summary>
    private Sequence sequence;
    /// <summary>
    /// Set by ShowPage: -1000 on the role and equip pages, 0 otherwise.
    /// </summary>
    private float posX;
    /// <summary>
    /// Shared city index, read and written by ShowPage, SetToCur and the step methods.
    /// </summary>
    private int index;
    private Vector3 pos;
    /// <summary>
    /// When true, the next return to the city page aims at the highest city instead of the current
    /// one.
    /// </summary>
    private bool isShowMaxCity;
    
    public override void Init()
    {
        if (cloudTran != null)
        {
            leftTran = cloudTran.Find("Left");
            rightTran = cloudTran.Find("Right");
        }
        
        // The cloud halves must be found before this call, because SetToCur resets their
        // positions.
        SetToCur();
    }
    
    public void Show()
    {
        gameObject.SetActive(true);
        MonoSingletonBase<BuildingManager>.Instance.RefreshMonster();
    }
    
    public void Hide()
    {
        gameObject.SetActive(false);
    }
    
    public void ShowMaxCity(bool isShow)
    {
        isShowMaxCity = isShow;
    }
    
    public void ShowPage(HomePageType pageType)
    {
        if (pageType == HomePageType.RolePage || pageType == HomePageType.EquipPage)
        {
            posX = -1000;
            tvTran.gameObject.SetActive(false);
            roleTran.gameObject.SetActive(pageType == HomePageType.RolePage);
            equipTran.gameObject.SetActive(pageType == HomePageType.EquipPage);
        }
        else
        {
            posX = 0;
            tvTran.gameObject.SetActive(true);
            roleTran.gameObject.SetActive(false);
            equipTran.gameObject.SetActive(false);
        }
        
        // 如果回到主页，位置复位
        if (pageType == HomePageType.CityPage)
        {
            pos = cityContainer.localPosition;
            pos.x = posX;
            cityContainer.localPosition = pos;
            
            if (isShowMaxCity)
            {
                // Capped at the same upper bound as MoveToNext, so a MaxCityIndex of 5 gives 3.
                index = SingletonBase<PlayerData>.Instance.MaxCityIndex;
                if (index > 3)
                {
                    index = 3;
                }
            }
            else
            {
                index = SingletonBase<PlayerData>.Instance.CurCityIndex;
            }
            pos = CityPosData.Instance.GetCityPagePos(index);
            pos.x = posX;
            // Kills the running container tween so it doesn't fight the new 0.8 s move;
            // MoveEndCallback runs when the move completes.
            cityContainer.DOKill();
            cityContainer.DOLocalMove(pos, 0.8f).SetEase(Ease.InOutQuad).OnComplete(MoveEndCallback);
            CityPage.Instance.SetCityIndex(index);
            
            tvTran.DOKill();
            // Moves the TV 20 units along its forward axis in world space; SetToCur restores its
            // fixed local position.
            tvTran.DOMove(tvTran.position + tvTran.forward * 20, 0.5f).SetEase(Ease.InOutQuad);
        }
        else
        {
            // Every other page snaps straight to the main-page layout with no tween.
            SetToCur();
        }
    }

    private void SetToCur()
    {
        // Discards any steps taken by MoveToNext or MoveToPre.
        index = SingletonBase<PlayerData>.Instance.CurCityIndex;
        cityContainer.DOKill();
        pos = CityPosData.Instance.GetMainPagePos(index);
        pos.x = posX;
        // Placed after DOKill so that a running tween cannot overwrite the snapped position.
        cityContainer.localPosition = pos;
        
        tvTran.DOKill();
        tvTran.localPosition = new Vector3(0, 44.6f, 59);
        
        cloudTran.DOKill();
        cloudTran.localPosition = CityPosData.Instance.GetCloudPos(index);
        
        // The cloud halves may be mid-offset when the sequence is killed, so their moves are
        // killed and they are snapped back to zero.
        sequence.Kill();
        leftTran.DOKill();
        rightTran.DOKill();
        leftTran.localPosition = Vector3.zero;
        rightTran.localPosition = Vector3.zero;
    }
    
    
    /// <summary>
    /// 下一个城市
    /// </summary>
    public void MoveToNext(bool drag = true)
    {
        // At index 3, nothing moves, not even the clouds.
        if (index >= 3)
        {
            return;
        }
        
        index++;
        
        cityContainer.DOKill();
        // With drag true this uses the city-page position, otherwise the main-page one; posX isn't
        // applied here.
        pos = drag ? CityPosData.Instance.GetCityPagePos(index) : 
            CityPosData.Instance.GetMainPagePos(index);
        cityContainer.DOLocalMove(pos, 1f).OnComplete(MoveEndCallback);
        CityPage.Instance.SetCityIndex(index);

        CloudMove(index);
    }
    
    // 上一个城市
    public void MoveToPre(bool drag = true)
    {
        if (index <= 0)
        {
            return;
        }
        
        index--;
        
        cityContainer.DOKill();
        pos = drag ? CityPosData.Instance.GetCityPagePos(index) : 
            CityPosData.Instance.GetMainPagePos(index);
        cityContainer.DOLocalMove(pos, 1f).OnComplete(MoveEndCallback);
        CityPage.Instance.SetCityIndex(index);
        
        CloudMove(index);
    }
    
    private void MoveEndCallback()
    {
        // Runs only when a container move finishes, so a tween killed midway never triggers it.
        CityPage.Instance.ScaleShow(true);
        MonoSingletonBase<BuildingManager>.Instance.CityMoveEndCallBack();
    }

    private void CloudMove(int cityIndex)
    {
        cloudTran.DOKill();
        cloudTran.DOLocalMove(CityPosData.Instance.GetCloudPos(cityIndex), 1f);
        
        sequence.Kill();
        sequence = DOTween.Sequence();
        sequence.AppendCallback(CloudMoveOut);
        // The halves split at once, then rejoin after 0.5 s, so the whole sequence spans about 1
        // s.
        sequence.AppendInterval(0.5f);
        sequence.AppendCallback(CloudMoveIn);
    }
    
    private void CloudMoveOut()
    {
        leftTran.DOLocalMoveX(20f, 0.5f);
        rightTran.DOLocalMoveX(-20f, 0.5f);
    }
    
    private void CloudMoveIn()
    {
        leftTran.DOLocalMoveX(0, 0.5f);
        rightTran.DOLocalMoveX(0, 0.5f);
    }
}
