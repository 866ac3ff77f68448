/*
 * Registers itself as TechTransport.screen on Awake, and shows or hides its join button on
 * request.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TechTransportScreen : MonoBehaviour
{
	public GameObject ui;

	public TextMeshProUGUI status;

	public Button joinButton;

	public void Awake()
	{
		TechTransport.screen = this;
	}

	public void JoinMenuButton(bool show)
	{
		joinButton.gameObject.SetActive(show);
	}
}
