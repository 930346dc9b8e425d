/*
 * Rolls a daily challenge: a level, a bot model and a bot offset, plus one fixed value for each
 * car characteristic drawn from the given ranges, stamped with the local time. ToCarCharacteristic
 * turns the drawn values back into ranges whose min and max are equal. Code that reads only min,
 * as ControllerPlayer.Spawn does, therefore gets the drawn value.
 */
using System;
using Random = UnityEngine.Random;

[Serializable]
public class DailyChallenge
{
	/// <summary>
	/// DateTime.Now gives local time, not UTC.
	/// </summary>
	public DateTime lastGenerated;
	public bool win;
	public int missionLevel;
	public string model;
	public int botOffset;
	public int reward;
	public DailyChallengePlayer player;

	/// <summary>
	/// UnityEngine.Random.Range on ints excludes its max, hence the + 1. A levelMax of 10 yields 1
	/// to 10, offsets of 2 and 5 yield 2 to 5, and models are indexed 0 to Length - 1.
	/// </summary>
	public static DailyChallenge Generate(int levelMax, string[] models, CarCharacteristics characteristics, int minBotOffset, int maxBotOffset, int reward)
	{
		return new DailyChallenge
		{
			lastGenerated = DateTime.Now,
			missionLevel = Random.Range(1, levelMax + 1),
			model = models[Random.Range(0, models.Length)],
			botOffset = Random.Range(minBotOffset, maxBotOffset + 1),
			reward = reward,
			player = new DailyChallengePlayer
			{
				maximumSpeed = Draw(characteristics.maximumSpeed),
				maximumEngineTorque = Draw(characteristics.maximumEngineTorque),
				steerXAngle = Draw(characteristics.steerXAngle),
				nosConsumption = Draw(characteristics.nosConsumption),
				nosMultiplier = Draw(characteristics.nosMultiplier),
				maximumBrakeTorque = Draw(characteristics.maximumBrakeTorque),
				XSpeed = Draw(characteristics.XSpeed),
				gearsCount = characteristics.gearsCount,
				gearShiftingDelay = characteristics.gearShiftingDelay,
				steeringHelper = characteristics.steeringHelper,
				steeringHelperStrength = characteristics.steeringHelperStrength,
				useTurbo = characteristics.useTurbo
			}
		};
	}

	/// <summary>
	/// The float overload includes both ends, so a range of 1.5 to 2.2 may return 2.2.
	/// </summary>
	static float Draw(CharacteristicsValues range)
	{
		return Random.Range(range.min, range.max);
	}
}

[Serializable]
public class DailyChallengePlayer
{
	public float maximumSpeed;
	public float maximumEngineTorque;
	public float steerXAngle;
	public float nosConsumption;
	public float nosMultiplier;
	public float maximumBrakeTorque;
	public float XSpeed;
	public int gearsCount;
	public float gearShiftingDelay;
	public bool steeringHelper;
	public float steeringHelperStrength;
	public bool useTurbo;

	public CarCharacteristics ToCarCharacteristic()
	{
		return new CarCharacteristics
		{
			maximumSpeed = new CharacteristicsValues(maximumSpeed, maximumSpeed),
			maximumEngineTorque = new CharacteristicsValues(maximumEngineTorque, maximumEngineTorque),
			steerXAngle = new CharacteristicsValues(steerXAngle, steerXAngle),
			nosConsumption = new CharacteristicsValues(nosConsumption, nosConsumption),
			nosMultiplier = new CharacteristicsValues(nosMultiplier, nosMultiplier),
			maximumBrakeTorque = new CharacteristicsValues(maximumBrakeTorque, maximumBrakeTorque),
			XSpeed = new CharacteristicsValues(XSpeed, XSpeed),
			gearsCount = gearsCount,
			gearShiftingDelay = gearShiftingDelay,
			steeringHelper = steeringHelper,
			steeringHelperStrength = steeringHelperStrength,
			useTurbo = useTurbo
		};
	}
}
