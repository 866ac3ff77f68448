/*
 * Keeps the on-screen task rows in step with the player's active quests. Update fades the list in,
 * turns the canvas off while it is nearly transparent, hides every row when the player has no
 * quests, and, whenever curQuests differs from the active list, adds at most one new quest per
 * frame once fully faded in and drops shown quests no longer active. AddQuestShown gives a quest
 * the first inactive row and subscribes to its progress; FinishQuestShown unsubscribes and frees
 * that row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public class QuestUI : MonoBehaviour
{
	// ### Instance Properties ###
	[SerializeField] public Canvas       myCanvas;
	[SerializeField] public RectTransform topLevelRect;

	public              CanvasGroup canvasGroup
	{
		get {

			return _canvasGroup;
		}
	}

	[Header("Task List")]
	[SerializeField] public CanvasGroup          _canvasGroup;
	
	[SerializeField] public GameObject          taskListTitle;
	[SerializeField] public TextMeshProUGUI moreTasksText;
	[Space(10)]

	[SerializeField] public List<QuestTaskUI> tasks;


	// ### Private Members ###
	public PlayerQuestSystem         questSystem;
	public List<QuestData>         curQuests;

	public int maxTasksShown
	{
		get {
			// 4 rows when the TaskSize preference is 0, otherwise 8.
			if (PlayerPrefsUtils.SafeGetInt("TaskSize") == 0) return 4;

			return 8;
		}
	}

	public List<QuestData> CurrentQuests
	{
		get {
			return Player.instance.GetComponent<PlayerQuestSystem>().activeQuests;
		}
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void Start()
	{
		canvasGroup.alpha = 0;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void Update()
	{
		// Unscaled time at rate 2 takes the list from 0 to fully visible in half a second, even
		// while the game's time scale is 0.
		canvasGroup.alpha = Mathf.MoveTowards(canvasGroup.alpha, 1,
											  Time.unscaledDeltaTime * 2);

		// good place to turn it off/on for textbox
		myCanvas.enabled = canvasGroup.alpha > 0.001f;

		if (questSystem == null || questSystem.activeQuests == null || questSystem.activeQuests.Count == 0 || Player.instance.GetComponent<PlayerQuestSystem>().HasQuests() == false) {
			questSystem = Player.instance.GetComponent<PlayerQuestSystem>();

			// clear all back to none visible
			for (var i = 0; i < tasks.Count; i++) {
				tasks[i].gameObject.SetActive(false);
			}
		}

		// SequenceEqual compares in order, so the same quests in a new order also count as a
		// change.
		if (curQuests.SequenceEqual(CurrentQuests) == true) return;

		List<QuestData> questsCopy = new List<QuestData>(questSystem.activeQuests);


		foreach (var quest in questSystem.activeQuests) {
			if (canvasGroup.alpha < 1f) break;

			if (curQuests.Contains(quest)) continue;

			AddQuestShown(quest);

			if (curQuests.Count > 0) break;
		}

		// Iterates a copy because FinishQuestShown removes entries from curQuests.
		foreach (var quest in new List<QuestData>(curQuests)) {
			if (questsCopy.Contains(quest)) continue;

			FinishQuestShown(quest);
		}
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void AddQuestShown(QuestData data)
	{
		// The quest joins curQuests even when every row is active; it then has no row and no
		// subscription.
		curQuests.Add(data);
		data.onQuestProgressUpdated -= OnQuestDataChanged;

		for (var i = 0; i < tasks.Count; i++) {

			if (tasks[i].gameObject.activeInHierarchy == true) continue;

			tasks[i].SetQuest(data);

			data.onQuestProgressUpdated -= OnQuestDataChanged;
			// Removing before adding keeps a quest subscribed once however often it is added.
			data.onQuestProgressUpdated += OnQuestDataChanged;

			return;
		}
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	void OnQuestDataChanged(object sender,
							QuestProgressUpdatedEventArgs eventArgs)
	{
		if (eventArgs.CurrentProgress < 1) {
			{
			for (var i = 0; i < tasks.Count; i++) {

				if (!tasks[i].curQuest) {
					break;
				}

				if (eventArgs.CurrentProgress >= 1) {
					AddQuestShown(((QuestData)sender).nextQuest);
					FinishQuestShown(((QuestData)sender));
					break;
				}
			}

		}} else {
			{
			// A progress of 1 or more hides the quest's row at once.
			FinishQuestShown(((QuestData)sender));
		}}
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void FinishQuestShown(QuestData data)
	{
		// A quest not shown is ignored, so a second call for the same quest does nothing.
		if (curQuests.Contains(data) == false) return;
		
		curQuests.Remove(data);
		data.onQuestProgressUpdated -= OnQuestDataChanged;
		
		for (var i = 0; i < tasks.Count; i++) {
			if (!tasks[i].curQuest) {
				continue;
			}

			if (tasks[i].curQuest == data) {
				// The row's reference is cleared and the row hidden, so it stops reading the quest
				// and is free for the next one.
				tasks[i].curQuest = null;
				tasks[i].gameObject.SetActive(false);
				break;
			}

		}
	}
}
