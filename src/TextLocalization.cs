/*
 * Asset of mission texts; GameHost fills one TextList per level.
 */
using UnityEngine;

public class TextLocalization : ScriptableObject
{
	public TextList[] missionText;
}
