/*
 * Sorts the taxi's trigger entries by tag into checkpoint, box and parking, and reports each one
 * to GamePlay's static instance, passing the box object itself on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TaxiController : MonoBehaviour
{
    public GameObject dirctionalArrow, door_R, actionCamera, LevelUpStars;
    public Transform carryDropInCarPoint;
    public bool isDriverInCar;

    // Driving into a mission's object hands it on to GamePlay.
    void OnTriggerEnter(Collider other)
    {
        GameObject hit = other.gameObject;
        if (hit.CompareTag("CheckPoint"))
        {
            // Switching the object off first makes a repeat entry into it do nothing, since
            // Engine.Trigger ignores inactive objects.
            hit.SetActive(false);
            GamePlay.ins.AfterCheckPointCollect();
        }
        else if (hit.CompareTag("BlackBox") || hit.CompareTag("Box"))
        {
            hit.SetActive(false);
            GamePlay.ins.AfterBoxCollect(hit);
        }
        else if (hit.CompareTag("Parking"))
        {
            hit.SetActive(false);
            GamePlay.ins.StartCoroutine(GamePlay.ins.LevelUp());
        }
    }
}
