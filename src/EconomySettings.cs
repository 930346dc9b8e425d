/*
 * Asset holding the configured economy values.
 */
using UnityEngine;

public class EconomySettings : ScriptableObject
{
	public EconomicValue[] economySettings;
}
