/*
 * Puts the player's car in the scene and reports its nitro. The first Spawn instantiates the
 * prefab whose name equals Managers.Instance.Player.car and tags it Player. It then copies the min
 * of each characteristic range, plus the gear and steering settings, into the car controller.
 * Later calls only move that car to the new start. Update broadcasts REST_OF_NITRO_CHANGED
 * whenever the controller's NoS differs from the last value sent.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns the chosen car once per scene and reports its rest of nitro.
/// </summary>
public class ControllerPlayer : MonoBehaviour, IController
{
	public List<GameObject> carPrefabs;

	public GameObject player { get; private set; }

	RCC_CarControllerV3 carController;
	/// <summary>
	/// Starting at -1 lets the first Update after Spawn broadcast the starting nitro, for example
	/// 100, unless NoS is exactly -1.
	/// </summary>
	float nitroLast = -1f;

	public void Initialize()
	{
	}

	public void Spawn(Transform start)
	{
		if (player != null)
		{
			player.transform.position = start.position;
			player.transform.rotation = start.rotation;
			return;
		}

		string model = Managers.Instance.Player.car;
		player = Instantiate(carPrefabs.Find(x => x.name == model), start.position, start.rotation);
		player.tag = "Player";
		player.name = model;

		CarCharacteristics characteristic = Managers.Instance.Player.CalculateCarCharacteristic();
		carController = player.GetComponent<RCC_CarControllerV3>();
		carController.engineTorque = characteristic.maximumEngineTorque.min;
		carController.maxspeed = characteristic.maximumSpeed.min;
		carController.NoSConsumption = characteristic.nosConsumption.min;
		carController.NoSMultiplier = characteristic.nosMultiplier.min;
		carController.brake = characteristic.maximumBrakeTorque.min;
		carController.highspeedsteerAngle = characteristic.steerXAngle.min;
		carController.highspeedsteerAngleAtspeed = characteristic.XSpeed.min;
		carController.totalGears = characteristic.gearsCount;
		carController.gearShiftingDelay = characteristic.gearShiftingDelay;
		carController.steeringHelper = characteristic.steeringHelper;
		carController.steerHelperStrength = characteristic.steeringHelperStrength;
		carController.useTurbo = characteristic.useTurbo;
		carController.useNOS = true;
	}

	void Update()
	{
		if (carController == null || carController.NoS == nitroLast)
			return;
		nitroLast = carController.NoS;
		Messenger<float>.Broadcast("REST_OF_NITRO_CHANGED", nitroLast, MessengerMode.DONT_REQUIRE_LISTENER);
	}
}
