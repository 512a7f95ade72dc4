/*
 * Drives the chest model shown on the opening screen. It plays the timeline and turns on the burst
 * effect after a delay, swaps both skinned meshes between the box and shadow materials, and
 * switches between the white and yellow glow.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Playables;

public class TreasureController : MonoBehaviour
{
	public PlayableDirector playableDirector;

	public Animator animator;

	public SkinnedMeshRenderer skin1MR;

	public SkinnedMeshRenderer skin2MR;

	public Material boxMaterial;

	public Material shadowMaterial;

	public GameObject eff1;

	public GameObject eff2;

	public GameObject glow_white;

	public GameObject glow_yellow;

	/// <summary>
	/// Turning eff2 off and then on again starts its effect over for each later reveal.
	/// </summary>
	public void ReplayBaoDian()
	{
		if (eff2 != null)
		{
			eff2.SetActive(false);
			eff2.SetActive(true);
		}
	}

	/// <summary>
	/// Keeps the two glows exclusive; either object may be unassigned.
	/// </summary>
	public void SetGlowWhite(){
		if (glow_white != null)
		{
			glow_white.SetActive(true);
		}
		if (glow_yellow != null)
		{
			glow_yellow.SetActive(false);
		}
	}

	public void SetGlowYellow(){
		if (glow_white != null)
		{
			glow_white.SetActive(false);
		}
		if (glow_yellow != null)
		{
			glow_yellow.SetActive(true);
		}
	}

	public void SetShadowState(bool shadow)
	{
		skin1MR.sharedMaterial = (shadow ? shadowMaterial : boxMaterial);
		skin2MR.sharedMaterial = (shadow ? shadowMaterial : boxMaterial);
	}

	/// <summary>
	/// Hides both effects whenever the model is enabled, so they appear only when the animation or
	/// a replay turns them on.
	/// </summary>
	private void OnEnable()
	{
		if (eff1 != null)
		{
			eff1.gameObject.SetActive(false);
		}
		if (eff2 != null)
		{
			eff2.gameObject.SetActive(false);
		}
	}

	public void ShowTreasureAnim()
	{
		if (playableDirector != null)
		{
			playableDirector.Play();
		}
		// The coroutine is started by its name, so StopCoroutine("TreasureAnim") can stop it
		// before the burst appears.
		StartCoroutine("TreasureAnim");
	}

	private IEnumerator TreasureAnim()
	{
		yield return new WaitForSeconds(2.6f);
		if (eff2 != null)
		{
			eff2.gameObject.SetActive(true);
		}
	}
}
