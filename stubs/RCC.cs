// Stand-in for the car-controller package: only the settings and components this project's
// scripts touch. It drives no car; it keeps what the scripts set.
using UnityEngine;

public class RCC_Settings
{
    static RCC_Settings instance;
    public static RCC_Settings Instance => instance ??= new RCC_Settings();
    public bool useAccelerometerForSteering, useSteeringWheelForSteering;
}

public class RCC_Camera : MonoBehaviour
{
    public GameObject playerCar;
    public void SetPlayerCar(GameObject car)
    {
        playerCar = car;
        Debug.Log("RCC camera follows " + car.name);
    }
    public override string ToString() => "RCC_Camera on " + playerCar?.name;
}

public class RCC_CarControllerV3 : MonoBehaviour
{
    public bool canControl;
    public override string ToString() => "RCC_CarControllerV3" + (canControl ? " can drive" : "");
}

public class RCC_DashboardInputs : MonoBehaviour { }
