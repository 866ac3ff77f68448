/*
 * Groups the serialized ButtonPromptUI references for inventory stack actions, such as picking up,
 * dropping, splitting and transferring, so each can be wired in the inspector; the component has
 * no behaviour of its own.
 */
using UnityEngine;

public class MKBInventoryButtonPrompts : MonoBehaviour
{
	[Header("Button Prompts")]
	[SerializeField]
	public ButtonPromptUI pickUpStackPrompt;
	[SerializeField]
	public ButtonPromptUI dropStackPrompt;
	[SerializeField]
	public ButtonPromptUI pickUpHalfPrompt;
	[SerializeField]
	public ButtonPromptUI dropOnePrompt;
	[SerializeField]
	public ButtonPromptUI transferStackPrompt;
	[SerializeField]
	public ButtonPromptUI transferAllPrompt;
	[SerializeField]
	public ButtonPromptUI transferHalfStackPrompt;
	[SerializeField]
	public ButtonPromptUI takeAllPrompt;
}
