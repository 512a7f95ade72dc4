/*
 * Page whose Init only runs BasePage's Init and adds nothing.
 */
using UnityEngine;

public class PlanePage : BasePage
{
    public override void Init()
    {
        base.Init();
    }
	
}
