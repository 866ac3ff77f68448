/*
 * Team selection button whose init step sets its icon to the sprite NexusDefinition.main returns
 * for its team.
 */
using UnityEngine;
using UnityEngine.UI;

public class NexusUIPlayerTeamButton : SelectableButton<EMultiplayerTeam>
{
	[Header("Team Button")]
	[SerializeField]
	public Image _teamIcon;

	public override void InitLogic()
	{
		_teamIcon.sprite = NexusDefinition.main.GetIconForTeam(Data);
	}
}
