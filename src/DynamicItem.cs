/*
 * Base for list item views that each hold one data object. SetData stores a non-null value,
 * notifies OnUpdateDataHandler, and then calls the OnRenderer hook, which subclasses override to
 * draw it.
 */
using UnityEngine;

public class DynamicItem : MonoBehaviour
{
    public delegate void OnSelect(DynamicItem item);
    public OnSelect OnSelectHandler;
    
    public delegate void OnUpdateData(DynamicItem item);
    public OnUpdateData OnUpdateDataHandler;
    //一个UI对应的单条数据
    protected object mData;

    void Start()
    {
    }
    public void SetData( object data)
    {
        // Null data is ignored, so the previous data and display stay as they were.
        if (data == null)
            return;

        mData = data;
        if (OnUpdateDataHandler != null)
            OnUpdateDataHandler(this);
        OnRenderer();
    }
    protected virtual void OnRenderer()
    {

    }

    /// <summary>
    /// 获取数据
    /// </summary>
    /// <returns></returns>
    public object GetData()
    {
        return mData;
    }

    public T GetData<T>()
    {
        // A plain cast, so it throws if the stored object is not a T.
        return (T)mData;
    }

    public virtual void PlayShowAnim(float itemDelay = 0)
    {
       
    }

    public virtual void BeforePlayShow()
    {
        
    }
}
