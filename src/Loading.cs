/*
 * Starts loading MainScene in the background 0.1 s after Awake but holds activation until
 * StartScene runs at 3 s, so this screen shows for at least three seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Loading : MonoBehaviour
{
    AsyncOperation asyc;
    public GameObject Bicycle;
    Animator anim;
    void Awake()
    {
        StartCoroutine(wait());
        Invoke("StartScene", 3f);
    }

    // Update is called once per frame
    void Update()
    {


    }

    IEnumerator wait()
    {
        yield return new WaitForSeconds(0.1f);
        asyc = Application.LoadLevelAsync("MainScene");
        asyc.allowSceneActivation = false;

    }

    void StartScene()
    {
        asyc.allowSceneActivation = true;
    }
}
