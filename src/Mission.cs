/*
 * Serializable tables that GameHost puts into MissionManager. A mission is a list of parts, each
 * with start and finish transforms, waypoints and objects to switch at start and finish. Bot and
 * BotCharacteristic tie a model, a prefab or a characteristic set to a level.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Mission
{
	public SubMission[] submissions;
}

[System.Serializable]
public class SubMission
{
	public string key;
	public int progressToFinish;
	public Transform positionStartPlayer;
	/// <summary>
	/// GameHost leaves this null for level 0 and for level 1's second part, where no bot starts.
	/// </summary>
	public Transform positionStartBot;
	public Transform positionFinish;
	public List<Transform> waypoints;
	public bool reverseWaypoints;
	public GameObject[] startObjectsToDeactivate;
	public GameObject[] startObjectsToActivate;
	public GameObject[] finishObjectsToDeactivate;
	public GameObject[] finishObjectsToActivate;
}

[System.Serializable]
public class Bot
{
	public string model;
	public int level;
	public GameObject prefab;
}

[System.Serializable]
public class BotCharacteristic
{
	public int level;
	public CarCharacteristics characteristic;
}
