using System.Collections.Generic;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class QuestTaskUI : MonoBehaviour
{
	//--------------------------------------------------------------------------------
	// References
	[SerializeField] public RectTransform       xfm;
	[SerializeField] public TextMeshProUGUI textField;

	[SerializeField] public GameObject progressBarGroup;
	[SerializeField] public Image      progressFill;


	// Settings
	[SerializeField] public Color fillColor;
	[SerializeField] public Color completeFillColor;

	//--------------------------------------------------------------------------------
	//  Instance Properties 
	//--------------------------------------------------------------------------------
	public QuestData curQuest;
	//--------------------------------------------------------------------------------
	//  Private Members 
	//--------------------------------------------------------------------------------
	public bool showProgress;

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void SetQuest(QuestData quest)
	{
		curQuest     = quest;
		showProgress = false;
		// The row is shown here: nothing else activates it, and its text coroutine needs it active.
		gameObject.SetActive(true);
		StopAllCoroutines();
		textField.StartCoroutine(DelayedSetText());
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void Start()
	{
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void OnEnable()
	{
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void OnDisable()
	{
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void LateUpdate()
	{
		// QuestUI clears curQuest on a finished row without stopping the progress display.
		if (showProgress && curQuest != null) {
			float progress01 = curQuest.GetProgress();

			progressFill.fillAmount = progress01;
			progressFill.color      = progress01 >= 1 ? completeFillColor : fillColor;
		}
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public IEnumerator DelayedSetText()
	{
#if USE_STEAMWORKS
		yield return new WaitUntil(() => SteamManager.Initialized);
#endif

		textField.text = curQuest.Localize();

		showProgress        = true;
		progressBarGroup.SetActive(true);

		yield break;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void LocalizeCallback()
	{
		textField.text = curQuest.Localize();
	}
}
