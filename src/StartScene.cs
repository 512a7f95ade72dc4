/*
 * Initialises platform settings on start and loads GameScene straight away; IELoadScene instead
 * waits 3.2 seconds in total before loading.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class StartScene : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        PlatformSetting.Instance.Init();
        SceneManager.LoadScene("GameScene");
    }

    private IEnumerator IELoadScene()
    {
        yield return new WaitForSeconds(3.1f);
        yield return new WaitForSeconds(0.1f);
        SceneManager.LoadScene("GameScene");
    }
}
