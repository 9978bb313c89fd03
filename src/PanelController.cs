/*
 * Hides three buttons when the panel starts, then shows them one by one at 1 s, 1.5 s and 2 s in
 * scaled time, giving a staggered entrance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PanelController : MonoBehaviour
{
    public GameObject btn1, btn2, btn3;
    IEnumerator Start()
    {
        btn1.SetActive(false);
        btn2.SetActive(false);
        btn3.SetActive(false);
        yield return new WaitForSeconds(1f);
        btn1.SetActive(true);
        yield return new WaitForSeconds(.5f);
        btn2.SetActive(true);
        yield return new WaitForSeconds(.5f);
        btn3.SetActive(true);

    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
