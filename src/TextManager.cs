/*
 * Holds localized text lists and returns the one for the current mission, where mission n reads
 * entry n-1 of the localization's missionText.
 */
using UnityEngine;

[System.Serializable]
public class TextList
{
	public string [] textPart;
}

public class TextManager : MonoBehaviour, IController
{

	[SerializeField] TextList[] missionText;
	[SerializeField] TextList [] tutorialText;
	[SerializeField] TextLocalization textLocale;

	public void Initialize()
	{
	}

	public TextList GetMissionText()
	{
		return textLocale.missionText[Controllers.Instance.Missions.missionIndexCurrent-1];
	}

	public TextList GetTutorialText()
	{
		return null;
	}
	
}
