/*
 * Plays the attack-wave sound once at start, then moves forward every frame at the current level
 * speed plus 20.
 */
using UnityEngine;

public class RebornWave : MonoBehaviour {
    private float moveSpeed;
    void Start()
    {
        AudioManager.Instance.PlaySound(SoundName.AttackWave);
        moveSpeed = PlayerMoveData.Instance.GetCurLevelSpeed()+20f;
    }
	void Update () {
        transform.Translate(Vector3.forward * Time.deltaTime * moveSpeed);
    }
}
