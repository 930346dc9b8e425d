// Stand-in for the Realistic Car Controller asset (RCC_*): the settings the scripts read and write; no driving is simulated.
using System.Collections.Generic;
using UnityEngine;

public class RCC_Settings : ScriptableObject
{
	static RCC_Settings instance;

	static RCC_Settings()
	{
		EngineHost.Resetting += () => { instance = null; };
	}

	// One settings asset, made at first use.
	public static RCC_Settings Instance
	{
		get
		{
			if (instance == null)
				instance = ScriptableObject.CreateInstance<RCC_Settings>();
			return instance;
		}
	}

	public bool useAccelerometerForSteering;
	public bool useSteeringWheelForSteering;
}

public class RCC_Camera : MonoBehaviour
{
	public enum CameraMode
	{
		TPS,
		FPS,
		WHEEL,
		FIXED,
		CINEMATIC,
		TOP
	}

	public CameraMode cameraMode;

	// Switches to the next camera mode, after the last back to the first.
	public void ChangeCamera()
	{
		cameraMode = (CameraMode)(((int)cameraMode + 1) % 6);
		EngineHost.Print("Camera mode: " + cameraMode);
	}
}

public class RCC_CarControllerV3 : MonoBehaviour
{
	public float engineTorque;
	public float maxspeed;
	public float NoSConsumption;
	public float NoSMultiplier;
	public float brake;
	public float highspeedsteerAngle;
	public float highspeedsteerAngleAtspeed;
	public int totalGears;
	public float gearShiftingDelay;
	public bool steeringHelper;
	public float steerHelperStrength;
	public bool useTurbo;
	public bool useNOS;
	public float downForce;
	public bool canControl = true;
	public float NoS = 100f;
}

public class RCC_AICarController : MonoBehaviour
{
	public float nextWaypointPassRadius = 40f;
}

public class RCC_WheelCollider : MonoBehaviour
{
	// No physics here: wheels stand on the ground.
	public bool isGrounded { get { return true; } }
}

public class RCC_AIWaypointsContainer : MonoBehaviour
{
	public List<Transform> waypoints;
}
