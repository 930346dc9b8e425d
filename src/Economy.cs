/*
 * Economy data. EconomicValue configures one action by id; EconomyAction adds its runtime level, a
 * backup of it and the last time it happened; EconomyActionSave keeps only the id, time and level.
 */
using System;

public enum EconomyMode
{
	Nothing,
	Give,
	Grab
}

[Serializable]
public class EconomicValue
{
	public string id;
	public EconomyMode mode;
	public int[] sums;
	public int loadingPeriodInMinutes;
	public bool autoConfirmMoney;
	public bool autoConfirmLevel;
}

[Serializable]
public class EconomyAction : EconomicValue
{
	public DateTime lastHappened;
	public int level;
	public int levelBackup;
}

[Serializable]
public class EconomyActionSave
{
	public string id;
	public DateTime lastHappened;
	public int level;
}
