/*
 * Fills a match button's label and image from its match data; SelectableButton.Init calls this
 * after storing Data.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class NexusUIMatchTypeButton : SelectableButton<MultiplayerGameData>
{
    [Header("Match Button")]
    [SerializeField]
    private TextMeshProUGUI _matchNameLabel;
    
    [SerializeField]
    private Image _matchImage;

    public override void InitLogic()
    {
        _matchNameLabel.text = Data.DisplayName;
        _matchImage.sprite = Data.UIImage;
    }
}
