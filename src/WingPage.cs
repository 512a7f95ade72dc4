/*
 * Page whose Init only runs BasePage's Init and adds nothing.
 */
using UnityEngine;

public class WingPage : BasePage
{
    public override void Init()
    {
        base.Init();
    }
	
}
