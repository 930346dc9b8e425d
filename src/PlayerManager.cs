/*
 * Keeps per-car settings for the garage. Initialize builds them from the initial car data and
 * saved upgrades, and takes the current car from the last choice. Each car has a working set of
 * upgrades and a backup: UpgradeLevel edits the working set of the current car, UpgradeChanged
 * compares the two, and ConfirmUpgrades either commits or restores the working set before saving.
 * Characteristics are computed from upgrade levels in linear steps within each car's range, and
 * GetVizualParameter turns them into UI values between 0.5 and 1. Initialize must run before the
 * other methods, which rely on the lists it builds.
 */
using UnityEngine;
using System.Collections.Generic;


public class PlayerManager : MonoBehaviour, IManager
	{
	    /// <summary>
	    /// Number of upgrade levels across a characteristic's range; CalculateCarCharacteristic
	    /// divides each range by it.
	    /// </summary>
	    public int upgradesCount;
	    /// <summary>
	    /// Global min and max per characteristic name, used only to scale UI values.
	    /// </summary>
	    public Dictionary<string, CharacteristicBounds> characteristicBounds;
		public List<CarSettings> carSettings;
		public List<string> gameParameters;

	    public string car { get; private set; }

		/// <summary>
		/// Returns the first name, in gameParameters order, that appears in arrayString, or null if
		/// none does. For example, {"Brakes", "Speed"} gives "Speed", because Speed is added before
		/// Brakes.
		/// </summary>
		public string FindGameParameter(string [] arrayString)
		{
			for (int i = 0; i < gameParameters.Count; i++) {
				string res = System.Array.Find<string> (arrayString, x => x == gameParameters [i]);
				if (!string.IsNullOrEmpty (res))
					return res;
			}
			return null;
		}

		public void Initialize ()
		{
		gameParameters = new List<string>();
		gameParameters.Add ("Acceleration");
		gameParameters.Add ("Speed");
		gameParameters.Add ("Steering");
		gameParameters.Add ("Nitro");
		gameParameters.Add ("Brakes");
		car = Managers.Instance.Data.carLastChosen;
	            var vehicles = Managers.Instance.Data.carsSettingsInitial.carsInitialSettings;
		upgradesCount = Managers.Instance.Data.carsSettingsInitial.upgradesCount;
	            characteristicBounds = new Dictionary<string, CharacteristicBounds>();
		// Dictionary.Add throws if two bounds share a characteristic name.
		for (int i = 0; i < Managers.Instance.Data.carsSettingsInitial.bounds.Length; i++) 
		{
				characteristicBounds.Add (Managers.Instance.Data.carsSettingsInitial.bounds [i].characterictic, new CharacteristicBounds 
		            {
				min = Managers.Instance.Data.carsSettingsInitial.bounds [i].min,
				max = Managers.Instance.Data.carsSettingsInitial.bounds 			[i].max
		            });
		}

		carSettings = new List<CarSettings> ();
		for (int i = 0; i < vehicles.Length; i++) {
				CarSave carSave = Managers.Instance.Data.GetCarSave (vehicles [i].model);
				// The car with orderInGarage 1 is available whatever its save says. The working
				// upgrades and the backup come from separate Clone calls on the saved upgrades.
				CarSettings settings = new CarSettings {
					model = vehicles [i].model,
					characteristics = vehicles [i].characteristics.Clone (),
					available = vehicles [i].orderInGarage == 1 ? true : carSave.available,
					upgrades = carSave.upgrades.Clone (),
					upgradesBackUp = carSave.upgrades.Clone ()
			};
			carSettings.Add (settings);
			}

		}

	    /// <summary>
	    /// Matches by substring, so a message containing several parameter names sets each of them.
	    /// Only the current car's working upgrades change, and nothing is saved until
	    /// ConfirmUpgrades.
	    /// </summary>
	    public void UpgradeLevel (string economyMessage, int newLevel)
	    {
		CarSettings carSettings = GetCarSettings (car);
		CarUpgrades upgrades = carSettings.upgrades;

	        if (economyMessage.IndexOf ("Acceleration") >= 0)
		    upgrades.acceleration = newLevel;
	        if (economyMessage.IndexOf ("Speed") >= 0)
		    upgrades.speed = newLevel;
	        if (economyMessage.IndexOf ("Steering") >= 0)
		    upgrades.steering = newLevel;
	        if (economyMessage.IndexOf ("Brakes") >= 0)
		    upgrades.brakes = newLevel;
	        if (economyMessage.IndexOf ("Nitro") >= 0)
		    upgrades.nitro = newLevel;
	    }

		public void ConfirmUpgrades (bool confirm)
		{
		ConfirmUpgrades (car, confirm);
		}

	public void ConfirmUpgrades (string carModel, bool confirm)
		{
		// Confirming copies the working upgrades into the backup; cancelling copies the backup
		// back over them. The working set is saved either way, so after a cancel the saved values
		// equal the backup.
		CarSettings carSettings = GetCarSettings (carModel);
			if (confirm)
		    		carSettings.upgrades.CopyTo (carSettings.upgradesBackUp);
			else
		   		carSettings.upgradesBackUp.CopyTo (carSettings.upgrades);
		Managers.Instance.Data.SaveCarUpgrades (carModel, carSettings.upgrades);
	}

		public CarSettings GetCarSettings(string model)
	{
			// Returns null when no car has this model.
			if (carSettings.Exists (x => x.model == model)) 
		{
				return carSettings.Find (x => x.model == model);
		}
		return null;
	}

	public void OpenCar ()
		{
		CarSettings carSettings = GetCarSettings (car);
		// Availability is updated both in memory and through Data.
		carSettings.available = true;
		Managers.Instance.Data.UpdateAvailabilityOfCar (car, true);
	}

		public CarCharacteristics CalculateCarCharacteristic (string carModel, bool upgradesBackUp)
	{
		CarSettings carSettings = GetCarSettings (carModel);
		// true reads the confirmed backup; false reads the working set being edited.
		CarUpgrades upgrades = upgradesBackUp ? carSettings.upgradesBackUp : carSettings.upgrades;
			// Each value is min + level * (max - min) / upgradesCount; for example, torque from
			// 100 to 300 with upgradesCount 5 and acceleration 2 gives 100 + 2 * 200 / 5 = 180.
			// Nitro drives both NOS values and steering drives both steerXAngle and XSpeed. The
			// remaining fields are copied unchanged, and callers here read each result through
			// .min.
			var characteristics = new CarCharacteristics {
				maximumEngineTorque = new CharacteristicsValues (carSettings.characteristics.maximumEngineTorque.min +
				    upgrades.acceleration *
				    (carSettings.characteristics.maximumEngineTorque.max -
				    carSettings.characteristics.maximumEngineTorque.min) /
				    upgradesCount, 0),
				maximumBrakeTorque = new CharacteristicsValues (carSettings.characteristics.maximumBrakeTorque.min +
				    upgrades.brakes *
				    (carSettings.characteristics.maximumBrakeTorque.max -
				    carSettings.characteristics.maximumBrakeTorque.min) /
				    upgradesCount, 0),
				maximumSpeed = new CharacteristicsValues (carSettings.characteristics.maximumSpeed.min +
				    upgrades.speed *
				    (carSettings.characteristics.maximumSpeed.max -
				    carSettings.characteristics.maximumSpeed.min) /
				    upgradesCount, 0),
				nosConsumption = new CharacteristicsValues (carSettings.characteristics.nosConsumption.min +
				    upgrades.nitro *
				    (carSettings.characteristics.nosConsumption.max -
				    carSettings.characteristics.nosConsumption.min) /
				    upgradesCount, 0),
				nosMultiplier = new CharacteristicsValues (carSettings.characteristics.nosMultiplier.min +
				    upgrades.nitro *
				    (carSettings.characteristics.nosMultiplier.max -
				    carSettings.characteristics.nosMultiplier.min) /
				    upgradesCount, 0),
				steerXAngle = new CharacteristicsValues (carSettings.characteristics.steerXAngle.min +
				    upgrades.steering *
				    (carSettings.characteristics.steerXAngle.max -
				    carSettings.characteristics.steerXAngle.min) /
				    upgradesCount, 0),
				XSpeed = new CharacteristicsValues (carSettings.characteristics.XSpeed.min +
				    upgrades.steering *
				    (carSettings.characteristics.XSpeed.max -
				    carSettings.characteristics.XSpeed.min) /
				    upgradesCount, 0),
				gearsCount = carSettings.characteristics.gearsCount,
				gearShiftingDelay = carSettings.characteristics.gearShiftingDelay,
				steeringHelper = carSettings.characteristics.steeringHelper,
				steeringHelperStrength = carSettings.characteristics.steeringHelperStrength,
				useTurbo = carSettings.characteristics.useTurbo,
			};
		return characteristics;
	}
	public CarCharacteristics CalculateCarCharacteristic (string carModel, CarCharacteristics minCharacteristic, CarUpgrades upgrades)
	{
		CarSettings carSettings = GetCarSettings (carModel);
			// Same steps as the overload above, but the base is minCharacteristic's .min values
			// rather than the car's own minimum, while the step size still comes from this car's
			// range. SpawnBot uses this to place a daily-challenge bot botOffset steps above the
			// challenge player's characteristic.
			var characteristics = new CarCharacteristics {
				maximumEngineTorque = new CharacteristicsValues (minCharacteristic.maximumEngineTorque.min +
				    upgrades.acceleration *
				    (carSettings.characteristics.maximumEngineTorque.max -
				    carSettings.characteristics.maximumEngineTorque.min) /
				    upgradesCount, 0),
				maximumBrakeTorque = new CharacteristicsValues (minCharacteristic.maximumBrakeTorque.min +
				    upgrades.brakes *
				    (carSettings.characteristics.maximumBrakeTorque.max -
				    carSettings.characteristics.maximumBrakeTorque.min) /
				    upgradesCount, 0),
				maximumSpeed = new CharacteristicsValues (minCharacteristic.maximumSpeed.min +
				    upgrades.speed *
				    (carSettings.characteristics.maximumSpeed.max -
				    carSettings.characteristics.maximumSpeed.min) /
				    upgradesCount, 0),
				nosConsumption = new CharacteristicsValues (minCharacteristic.nosConsumption.min +
				    upgrades.nitro *
				    (carSettings.characteristics.nosConsumption.max -
				    carSettings.characteristics.nosConsumption.min) /
				    upgradesCount, 0),
				nosMultiplier = new CharacteristicsValues (minCharacteristic.nosMultiplier.min +
				    upgrades.nitro *
				    (carSettings.characteristics.nosMultiplier.max -
				    carSettings.characteristics.nosMultiplier.min) /
				    upgradesCount, 0),
				steerXAngle = new CharacteristicsValues (minCharacteristic.steerXAngle.min +
				    upgrades.steering *
				    (carSettings.characteristics.steerXAngle.max -
				    carSettings.characteristics.steerXAngle.min) /
				    upgradesCount, 0),
				XSpeed = new CharacteristicsValues (minCharacteristic.XSpeed.min +
				    upgrades.steering *
				    (carSettings.characteristics.XSpeed.max -
				    carSettings.characteristics.XSpeed.min) /
				    upgradesCount, 0),
				gearsCount = minCharacteristic.gearsCount,
				gearShiftingDelay = minCharacteristic.gearShiftingDelay,
				steeringHelper = minCharacteristic.steeringHelper,
				steeringHelperStrength = minCharacteristic.steeringHelperStrength,
				useTurbo = minCharacteristic.useTurbo,
			};
		return characteristics;
	}


	public CarCharacteristics CalculateCarCharacteristic ()
	{
		return CalculateCarCharacteristic (car, false);
	}

		public float GetVizualParameterCurrent (string model, string parameter)
			{
		// Uses the working upgrades, so unconfirmed changes show up; GetVizualParameterSaved shows
		// the confirmed backup instead.
		var carCharacteristic = CalculateCarCharacteristic (model, false);
		return GetVizualParameter (carCharacteristic, parameter);
	}

		public float GetVizualParameterSaved (string model, string parameter)
			{
		var carCharacteristic = CalculateCarCharacteristic (model, true);
		return GetVizualParameter (carCharacteristic, parameter);
	}

	/// <summary>
	/// Maps the current value linearly onto [0.5, 1] using the global bounds. For example, speed
	/// bounds of 100 to 200 and a current value of 150 give 0.5 + 0.5 * 50 / 100 = 0.75. Values
	/// outside the bounds are not clamped, and an unknown parameter gives 1.
	/// </summary>
	public float GetVizualParameter (CarCharacteristics characteristic, string parameter)
			{
		float max, min, current;
			// Each UI parameter reads one characteristic, and Nitro shows NOS consumption only.
			// The bound names used here must exist in characteristicBounds, or the indexer throws.
			switch (parameter) {
			        case "Speed":
		            max = characteristicBounds ["Maximum Speed"].max;
		            min = characteristicBounds ["Maximum Speed"].min;
		            current = characteristic.maximumSpeed.min;
		            break;
			        case "Acceleration":
		            max = characteristicBounds ["Maximum Engine Torque"].max;
		            min = characteristicBounds ["Maximum Engine Torque"].min;
		            current = characteristic.maximumEngineTorque.min;
		            break;
			        case "Steering":
		            max = characteristicBounds ["Steer X Angle"].max;
		            min = characteristicBounds ["Steer X Angle"].min;
		            current = characteristic.steerXAngle.min;
		            break;
			        case "Nitro":
		            max = characteristicBounds ["Nos Consumption"].max;
		            min = characteristicBounds ["Nos Consumption"].min;
		            current = characteristic.nosConsumption.min;
		            break;
			        case "Brakes":
		            max = characteristicBounds ["Maximum Brake Torque"].max;
		            min = characteristicBounds ["Maximum Brake Torque"].min;
		            current = characteristic.maximumBrakeTorque.min;
		            break;
			        default:
		            max = 1;
		            min = 0;
		            current = 1;
		            break;
		        }
		// we need to correspond to [0.5f , 1f]
		float value = 0.5f + 0.5f * (current - min) / (max - min);
	        return value;
	    }

		public void SetCar (string model)
			{
		// Only stores the model name; nothing checks that it exists in carSettings.
		car = model;
	    }

		public bool UpgradeChanged ()
			{
		CarSettings carSettings = GetCarSettings (car);
		// True when any of the five working levels differs from the backup, meaning there are
		// unconfirmed upgrade edits.
		if (carSettings.upgrades.acceleration != carSettings.upgradesBackUp.acceleration ||
		    carSettings.upgrades.speed != carSettings.upgradesBackUp.speed ||
		    carSettings.upgrades.nitro != carSettings.upgradesBackUp.nitro ||
		    carSettings.upgrades.steering != carSettings.upgradesBackUp.steering ||
		    carSettings.upgrades.brakes != carSettings.upgradesBackUp.brakes)
		        return true;
		    return false;
		}
	}
