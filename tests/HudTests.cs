using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HudTests
{
    static QuestData NewQuest(string description, int required)
    {
        var quest = new QuestData();
        quest.description = description;
        quest.requiredAmount = required;
        return quest;
    }

    [Fact]
    public void AStartedQuestShowsItsTextAndProgressBarAndTheBarTurnsCompleteWhenFinished()
    {
        var task = new GameObject("Task").AddComponent<QuestTaskUI>();
        task.gameObject.SetActive(false);
        task.fillColor = Color.white;
        task.completeFillColor = Color.green;
        var quest = NewQuest("Build 4 drills", 4);

        task.SetQuest(quest);
        Engine.Frame(0.1f);
        Assert.True(task.gameObject.activeSelf);
        Assert.Equal("Build 4 drills", task.textField.text);
        Assert.True(task.progressBarGroup.activeSelf);

        quest.SetProgress(1);
        Engine.Frame(0.1f);
        Assert.Equal(0.25f, task.progressFill.fillAmount);
        Assert.Equal(Color.white, task.progressFill.color);

        quest.SetProgress(4);
        Engine.Frame(0.1f);
        Assert.Equal(1f, task.progressFill.fillAmount);
        Assert.Equal(Color.green, task.progressFill.color);
        Object.DestroyImmediate(task.gameObject);
    }

    [Fact]
    public void AFinishedRowWhoseQuestTheTrackerClearedNoLongerReadsIt()
    {
        var task = new GameObject("Task").AddComponent<QuestTaskUI>();
        task.SetQuest(NewQuest("Scan a plant", 1));
        Engine.Frame(0.1f);
        task.progressFill.fillAmount = 0.5f;

        task.curQuest = null;
        task.LateUpdate();

        Assert.Equal(0.5f, task.progressFill.fillAmount);
        Object.DestroyImmediate(task.gameObject);
    }

    [Fact]
    public void RadialButtonsTurnTheirIconPivotAroundTheCircleAndPlaceTheDividerInTheMatchingArc()
    {
        var button = new GameObject("Radial").AddComponent<RadialMenuButtonUI>();
        button.arcSpacing = 45f;

        button.SetPositionInCircle(0, 8);
        Assert.Equal(0f, Mathf.DeltaAngle(button.iconPivot.localEulerAngles.z, -135f), 3);

        button.SetPositionInCircle(3, 8);
        Assert.Equal(0f, Mathf.DeltaAngle(button.iconPivot.localEulerAngles.z, 0f), 3);
        Assert.Equal(0f, Mathf.DeltaAngle(button.div.localEulerAngles.z, 2 * Mathf.PI / 8 - 22.5f), 3);
        Object.DestroyImmediate(button.gameObject);
    }

    [Fact]
    public void HighlightShowsTheHoverRingWhileSelectMarksHighlightedAndDeselectKeepsIt()
    {
        var button = new GameObject("Radial").AddComponent<RadialMenuButtonUI>();

        button.Highlight();
        Assert.True(button.isHighlighted);
        Assert.Equal(1f, button.hoveringGroup.alpha);
        button.UnHighlight();
        Assert.False(button.isHighlighted);
        Assert.Equal(0f, button.hoveringGroup.alpha);

        button.Select();
        Assert.True(button.isHighlighted);
        Assert.Equal(1f, button.selectedGroup.alpha);
        Assert.Equal(0f, button.hoveringGroup.alpha);
        button.Deselect();
        Assert.True(button.isHighlighted);
        Assert.Equal(0f, button.selectedGroup.alpha);
        Object.DestroyImmediate(button.gameObject);
    }

    static NameInputField NewNameField(int limit)
    {
        var go = new GameObject("Name");
        go.SetActive(false);
        var field = go.AddComponent<NameInputField>();
        field.characterLimit = limit;
        go.SetActive(true);
        return field;
    }

    [Fact]
    public void TheNameFieldStripsControlCharactersCapsAtTheLimitAndFallsBackToPlayerWhenLeftBlank()
    {
        var field = NewNameField(12);
        string finished = null;
        field.OnFinishedEditing += name => finished = name;
        Engine.Frame(0.1f);
        Assert.Equal("0 / 12", field.characterLimitText.text);

        field.inputField.text = "Ri\tp\nley\u0007";
        Assert.Equal("Ripley", field.Name);

        field.inputField.text = "ABCDEFGHIJKLMNOP";
        Assert.Equal("ABCDEFGHIJKL", field.Name);
        Assert.Equal("12 / 12", field.characterLimitText.text);

        field.Focus();
        Engine.Frame(0.1f);
        field.inputField.text = "  Dallas  ";
        field.OnUnfocus();
        Engine.Frame(0.1f);
        Assert.Equal("Dallas", finished);

        field.Focus();
        Engine.Frame(0.1f);
        field.inputField.text = "   ";
        field.OnUnfocus();
        Engine.Frame(0.1f);
        Assert.Equal("Player", finished);
        Assert.Null(NameInputField.FocusedInputField);
        Object.DestroyImmediate(field.gameObject);
    }

    [Fact]
    public void TheLimitColourIsPlainBelowWarnsAtAndBlocksPastTheLimit()
    {
        var field = NewNameField(3);

        Assert.Equal('a', field.ValidateInputCallback("ab", 2, 'a'));
        Assert.Equal(ColorLib.TextColor, field.characterLimitText.color);
        Assert.Equal('a', field.ValidateInputCallback("abc", 3, 'a'));
        Assert.Equal(ColorLib.YellowStatusWarning, field.characterLimitText.color);
        Assert.Equal('\0', field.ValidateInputCallback("abcd", 4, 'a'));
        Assert.Equal(ColorLib.RedStatus, field.characterLimitText.color);
        Object.DestroyImmediate(field.gameObject);
    }

    [Fact]
    public void TheTakeResourcesMaskCoversTheGridOverTheLimitUnlessThePointerIsWithinTheHoveredPiles()
    {
        var inventory = new GameObject("Inventory").AddComponent<InventoryUI>();
        var oldInstance = InventoryUI.instance;
        InventoryUI.instance = inventory;
        inventory.mainMenuActive = true;
        var item = new GameObject("Ore");
        var slots = new List<InventoryResourceSlotUI>();
        for (int i = 0; i < 3; i++)
        {
            var slot = new GameObject("Slot" + i).AddComponent<InventoryResourceSlotUI>();
            slot.resId = 1;
            slot.quantity = 5;
            slot.itemObj = item;
            slots.Add(slot);
        }
        var ui = new GameObject("Take").AddComponent<TakeResourcesUI>();
        ui.resourceSlots = slots;
        var hover = new GameObject("Hover").AddComponent<MouseInteraction>();
        hover.actionType = ItemTooltipUI.MouseActionType.TakeFromPile;
        hover.item = slots[0];
        try
        {
            InventoryUI.overWeightLimit = false;
            ui.LateUpdate();
            Assert.Equal(0f, ui.mask.alpha);

            InventoryUI.overWeightLimit = true;
            ItemTooltipUI.currentMouseInteraction = hover;
            ItemTooltipUI.currentTooltipActive = false;
            ui.LateUpdate();
            Assert.Equal(1f, ui.mask.alpha);

            ItemTooltipUI.currentTooltipActive = true;
            hover.item = item.AddComponent<InventoryResourceSlotUI>();
            hover._toolTipLastX = 3.5f;
            ui.LateUpdate();
            Assert.Equal(0f, ui.mask.alpha);

            hover._toolTipLastX = 6f;
            ui.LateUpdate();
            Assert.Equal(1f, ui.mask.alpha);
        }
        finally
        {
            InventoryUI.overWeightLimit = false;
            InventoryUI.instance = oldInstance;
            ItemTooltipUI.currentMouseInteraction = null;
            ItemTooltipUI.currentTooltipActive = false;
            Object.DestroyImmediate(ui.gameObject);
            Object.DestroyImmediate(inventory.gameObject);
            Object.DestroyImmediate(hover.gameObject);
            Object.DestroyImmediate(item);
            slots.ForEach(s => Object.DestroyImmediate(s.gameObject));
        }
    }
}
