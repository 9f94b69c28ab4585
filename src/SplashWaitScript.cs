/*
 * Waits 3.5 seconds of real time, unaffected by Time.timeScale, then loads StartScene
 * asynchronously.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashWaitScript : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        
        StartCoroutine(ChangeScene());
       
    }

    IEnumerator ChangeScene()
    {

        yield return new WaitForSecondsRealtime(3.5f);

        SceneManager.LoadSceneAsync("StartScene");
    }
}
