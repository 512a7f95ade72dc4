/*
 * Tags a BoxCollider with its role on an item, and runs in edit mode too.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
[ExecuteInEditMode]
public class ItemColliderType : MonoBehaviour 
{
	public enum ColType
	{
		Front,
		LeftSide,
		RightSide,
		Above,
		RoadAbove,
		Prop,
        JumpCheck,
    }

	private ColType preType;
    public ColType colType;
	public BoxCollider boxCollider;
}
