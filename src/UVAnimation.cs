/*
 * Scrolls a material's main texture each frame, in edit mode too, by writing tiling and offset to
 * _MainTex_ST.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UVAnimation : MonoBehaviour {

    public Material material;
	public Vector2 scale = Vector2.one;//设置缩放大小
	public Vector4 uvOffset = new Vector4(1, 1, 0, 0);//偏移   xy代表缩放，zw代表偏移
	public float speed = 0;//运动的速度
	public Vector2 direction = Vector2.zero;//运动的方向
	void Update () {
	    if (material != null)
	    {
	        uvOffset.x = scale.x;
	        uvOffset.y = scale.y;
	        // The offset accumulates: speed 0.5 with direction (1, 0) moves x by 0.5 per second.
	        uvOffset.z += direction.x * speed * Time.deltaTime;
	        uvOffset.w += direction.y * speed * Time.deltaTime;
	        material.SetVector("_MainTex_ST", uvOffset);
	    }
	}
}
