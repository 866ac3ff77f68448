/*
 * Represents one replay entry. Init records the owning popup and the replay file name, and shows
 * the given prefix as the description.
 */
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;

public class ReplayOption : MonoBehaviour
{
	[SerializeField]
	public TextMeshProUGUI description;

	public LoadReplayPopup parent;

	public string fileName;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Init(LoadReplayPopup parent, string prefix, string fileName)
	{
		this.parent = parent;
		description.text = prefix;
		this.fileName = fileName;
	}
}
