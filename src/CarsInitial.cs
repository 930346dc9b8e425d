/*
 * Asset holding each car's starting settings, the upgrade count and named bounds.
 */
using UnityEngine;

public class CarsInitial : ScriptableObject
{
	public CarInitialSettings[] carsInitialSettings;
	public int upgradesCount;
	public CharacteristicBoundsInitial[] bounds;
}
