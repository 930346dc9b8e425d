/// <summary>
/// Plain serializable data for cars: a min–max pair for each tuning value, the full characteristic
/// set, upgrade levels, and the saved, runtime and initial settings that combine them.
/// CarCharacteristics.Clone copies every range into a new pair, so changing the copy leaves the
/// source unchanged. CarUpgrades.Clone goes through CopyTo, which overwrites all five levels of its
/// target.
/// </summary>
[System.Serializable]
public class CharacteristicsValues
{
	public float min;
	public float max;

	public CharacteristicsValues()
	{
	}

	public CharacteristicsValues(float min, float max)
	{
		this.min = min;
		this.max = max;
	}
}

[System.Serializable]
public class CarCharacteristics
{
	public CharacteristicsValues maximumSpeed;
	public CharacteristicsValues maximumEngineTorque;
	public CharacteristicsValues steerXAngle;
	public CharacteristicsValues nosConsumption;
	public CharacteristicsValues nosMultiplier;
	public CharacteristicsValues maximumBrakeTorque;
	public CharacteristicsValues XSpeed;
	public int gearsCount;
	public float gearShiftingDelay;
	public bool steeringHelper;
	public float steeringHelperStrength;
	/// <summary>
	/// GameHost.Characteristic never sets useTurbo, so the characteristics built there leave it
	/// false.
	/// </summary>
	public bool useTurbo;

	/// <summary>
	/// Every range field must be non-null, or reading its min throws NullReferenceException.
	/// </summary>
	public CarCharacteristics Clone()
	{
		return new CarCharacteristics
		{
			maximumSpeed = new CharacteristicsValues(maximumSpeed.min, maximumSpeed.max),
			maximumEngineTorque = new CharacteristicsValues(maximumEngineTorque.min, maximumEngineTorque.max),
			steerXAngle = new CharacteristicsValues(steerXAngle.min, steerXAngle.max),
			nosConsumption = new CharacteristicsValues(nosConsumption.min, nosConsumption.max),
			nosMultiplier = new CharacteristicsValues(nosMultiplier.min, nosMultiplier.max),
			maximumBrakeTorque = new CharacteristicsValues(maximumBrakeTorque.min, maximumBrakeTorque.max),
			XSpeed = new CharacteristicsValues(XSpeed.min, XSpeed.max),
			gearsCount = gearsCount,
			gearShiftingDelay = gearShiftingDelay,
			steeringHelper = steeringHelper,
			steeringHelperStrength = steeringHelperStrength,
			useTurbo = useTurbo
		};
	}
}

[System.Serializable]
public class CarUpgrades
{
	public int acceleration;
	public int speed;
	public int steering;
	public int nitro;
	public int brakes;

	public CarUpgrades Clone()
	{
		CarUpgrades clone = new CarUpgrades();
		CopyTo(clone);
		return clone;
	}

	/// <summary>
	/// Copies in place into an existing object, which must not be null.
	/// </summary>
	public void CopyTo(CarUpgrades target)
	{
		target.acceleration = acceleration;
		target.speed = speed;
		target.steering = steering;
		target.nitro = nitro;
		target.brakes = brakes;
	}
}

[System.Serializable]
public class CarSave
{
	public string model;
	public bool available;
	public CarUpgrades upgrades;
}

[System.Serializable]
public class CarSettings
{
	public string model;
	public CarCharacteristics characteristics;
	public bool available;
	public CarUpgrades upgrades;
	public CarUpgrades upgradesBackUp;
}

[System.Serializable]
public class CharacteristicBounds
{
	public float min;
	public float max;
}

[System.Serializable]
public class CarInitialSettings
{
	public string model;
	public CarCharacteristics characteristics;
	public int orderInGarage;
	public int cost;
}

[System.Serializable]
public class CharacteristicBoundsInitial
{
	public string characterictic;
	public float min;
	public float max;
}
