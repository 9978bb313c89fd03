using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Character : MonoBehaviour
{
    public GameObject deliveryBox;
    public Transform cameraController;

    // Stops what the driver is doing before the cheer or lose animation: the carried box is put away.
    public void InterruptInteraction()
    {
        deliveryBox.SetActive(false);
    }
}
