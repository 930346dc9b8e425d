using UnityEngine;

/// <summary>
/// The scene's singleton: unlike Managers it is not kept across scene loads.
/// </summary>
public class Controllers : MonoBehaviour
{
	public static Controllers Instance;

	public MissionManager Missions;
	public ControllerPlayer Player;
	public TextManager Text;
	public ControllerGUIGame GUI;

	void Awake()
	{
		Instance = this;
		foreach (MonoBehaviour controller in new MonoBehaviour[] { Missions, Player, Text, GUI })
		{
			if (controller != null)
				((IController)controller).Initialize();
		}
	}
}
