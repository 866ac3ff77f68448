/*
 * Server browser row that pairs a join button with the friend entry it refers to.
 */
using UnityEngine;
using UnityEngine.UI;

public class TechServerBrowserEntry : MonoBehaviour
{
	public Button JoinButton;

	public TechFriend friend;
}
