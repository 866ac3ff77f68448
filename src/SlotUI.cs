/*
 * Shows one save slot entry with its label, playtime and save date, and extends MouseInteraction
 * for the hover, click and right-click callbacks. Setup records the slot number, switches between
 * the mouse/keyboard and controller prompt groups, and registers the callbacks with the base
 * class. ToggleHighlight swaps every text and the background between normal and highlight colours.
 * The background uses a separate pair of colours when isCustomGame is set.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;
using Button = UnityEngine.UI.Button;

public class SlotUI : MouseInteraction
{
    public RectTransform xfm;
    [SerializeField] public Image background;
    [SerializeField] public TextMeshProUGUI slotLabel;
    [SerializeField] public TextMeshProUGUI playtimeText;
    [SerializeField] public TextMeshProUGUI saveDateText;
    [SerializeField] public TextMeshProUGUI customIndicator;
    [SerializeField] public GameObject rightArrow;

    [SerializeField] public Color labelColor;
    [SerializeField] public Color detailColor;
    [SerializeField] public Color backgroundColor;
    [SerializeField] public Color labelHighlightColor;
    [SerializeField] public Color detailHighlightColor;
    [SerializeField] public Color backgroundHighlightColor;


    [Header("Custom Game Mode")]
    [SerializeField] public Color backgroundCustomGameColor;
    [SerializeField] public Color backgroundCustomGameHighlightColor;
    [SerializeField] public Color detailCustomColor;
    [SerializeField] public Color detailCustomHighlightColor;

    [Space(10)]
    [SerializeField] public List<CanvasGroup> mkbCanvasGroups;
    [SerializeField] public List<CanvasGroup> controllerCanvasGroups;

    [HideInInspector] 
    public int slot;
    public float defaultXPos;
    
    public bool hasSetup;

    public bool useController = false;

    public bool isCustomGame = false;

    public void ToggleHighlight(bool isOn)
    {
        // Four background colours are possible: custom or normal, each highlighted or not.
        background.color = isOn ? 
            (isCustomGame ? backgroundCustomGameHighlightColor : backgroundHighlightColor) : 
            (isCustomGame ? backgroundCustomGameColor : backgroundColor);
        
        slotLabel.color = isOn ? labelHighlightColor : labelColor;
        playtimeText.color = isOn ? detailHighlightColor : detailColor;
        saveDateText.color = isOn ? detailHighlightColor : detailColor;
        // The custom indicator uses the custom detail colours whether or not the slot is a custom
        // game.
        customIndicator.color = isOn ? detailCustomHighlightColor : detailCustomColor;
    } 

    public void Setup(int slot, bool isMKB, System.Action mouseEnterCallback = null, System.Action mouseExitCallback = null, 
        System.Action onClickCallback = null, System.Action deleteSaveCB = null, System.Action rightClickCB = null)
    {
        hasSetup = true;
        this.slot = slot;
        // Setup takes an isMKB flag, while ToggleMKBController takes the opposite controller flag,
        // hence the negation.
        ToggleMKBController(!isMKB);

        // Passes the hover enter, hover exit, left-click and right-click callbacks to the base
        // MouseInteraction.
        base.Init(mouseEnterCallback, mouseExitCallback, onClickCallback, rightClickCB);
    }

    public void ToggleMKBController(bool isController)
    {
        // The mouse/keyboard and controller groups are always set to opposite states, and
        // useController records which set is showing.
        foreach (var cg in mkbCanvasGroups)
        {
            cg.ToggleActiveState(!isController);
        }

        foreach (var cg in controllerCanvasGroups)
        {
            cg.ToggleActiveState(isController);    
        }

        useController = isController;
    }

    public string GetDisplayName()
    {
        // The display text depends only on isCustomGame.
        return isCustomGame ? "Custom Game" : "Planet Name";
    }

    public void Update()
    {
    }
}
