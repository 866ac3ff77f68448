/*
 * Handles a dropped connection. On Start it wires the retry and main menu buttons and starts a
 * countdown coroutine. If the client is inactive during the countdown, the screen opens and
 * several network state flags are reset; if the client comes back, the screen closes. When time
 * runs out, it either reports an error disconnect or restarts as host or client.
 */
using System.Collections;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Mirror;

public class DisconnectScreen : UIMenu
{
    [SerializeField]
    public float TimeoutSeconds;
    
    [SerializeField]
    public Button retryButton, mainMenuButton;
    [SerializeField, Space]
    public GameObject showWhenReconnecting;
    [SerializeField]
    public TextMeshProUGUI reconnectCountdown;

    public override void Start()
    {
        reconnectCountdown.text = "";
        base.Start();

        retryButton.onClick.AddListener(Reconnect);
        mainMenuButton.onClick.AddListener(BackToMainMenu);

        // Called when the machine drops the connection.
        Debug.Log("Drop connection detected!");
        // The countdown starts as soon as the screen object starts, whether or not the client is
        // already down.
        StartCoroutine(ReconnectTimeout());
    }

    public void Reconnect()
    {
        OnClose();

        // The address is the last connected server stored in the active library data of the client
        // prefs.
        NetworkManager.singleton.networkAddress = ClientPrefs.GetActiveLibraryData().lastConnectedServerIP;

        // NetworkServer.active doesn't work when host pause.
        if (NetworkConnector.wasHost)
        {
            NetworkManager.singleton.StartHost();
        }
        else
        {
            NetworkManager.singleton.StartClient();
        }
        
        // The state change is invoked with no delay, after the host or client start has been
        // requested.
        NetworkLibrary.Invoke("RunStateChange", 0f);
    }

    public override void SoftRefresh()
    {
        // Acts only while visible and when the client is down or reconnecting is turned off. With
        // reconnecting off it leaves for the main menu; otherwise it just closes. ReconnectTimeout
        // turns the toggle off when it opens the screen.
        if (this.isVisible && (!NetworkClient.active || !NetworkLibrary.ReconnectToggle))
        {
            if (!NetworkLibrary.ReconnectToggle)
                BackToMainMenu();
            else
                OnClose();
        }
    }

    public override void ProcessInput()
    {
    }

    public IEnumerator ReconnectTimeout()
    {
        bool isReconnectingVisible = false;
        int lastSeconds = -1;
        // Counts down by each frame's delta time. A TimeoutSeconds of 0 or less skips straight to
        // the outcome after the loop.
        for (float i = TimeoutSeconds; i > 0f; i -= Time.deltaTime)
        {
            // If the network client is disconnected, show the menu
            if (isReconnectingVisible == false && !NetworkClient.active)
            {
                // The flag limits this setup to the first inactive frame, so the disconnect and
                // state resets run once.
                isReconnectingVisible = true;
                OnOpen();
                showWhenReconnecting.SetActive(true);
                mainMenuButton.gameObject.SetActive(true);
                retryButton.gameObject.SetActive(false);
                NetworkLibrary.ReconnectToggle = false;
                NetworkLibrary.NetworkIsUsable = false;
                NetworkLibrary.NetworkWasConnected = true;
                NetworkClient.DisconnectLocalPlayer();
                NetworkingManager.Singleton.IsConnecting = false;
                NetworkLibrary.IsMainGameLoaded = false;
                NetworkingManager.Singleton.IsComingBackFromDisconnect = false;
            }
            else if (NetworkClient.active)
            {
                // A live client ends the coroutine early, so neither the error path nor Reconnect
                // runs.
                showWhenReconnecting.SetActive(false);
                reconnectCountdown.text = "";
                OnClose();
                yield break;
            }

            // The text changes only when the rounded-up second changes. With 2.4 seconds remaining
            // it shows 3, and with 0.3 it shows 1 with the singular wording.
            int currentSeconds = Mathf.CeilToInt(i);
            if (currentSeconds != lastSeconds)
            {
                var message = $"Reconnecting your game in {currentSeconds} seconds...";
                switch (currentSeconds)
                {
                    case 2:
                        message = "Reconnecting your game in 2 seconds...";
                        break;
                    case 1:
                        message = "Reconnecting your game in 1 second...";
                        break;
                }

                reconnectCountdown.text = message;
                lastSeconds = currentSeconds;
            }

            yield return null;
        }

        // The error flag is consumed here, so the next timeout does not repeat it.
        if (NetworkLibrary.ShowErrorDisconnectScreen)
        {
            NetworkLibrary.ShowErrorDisconnectScreen = false;
            NetworkingManager.Singleton.PlayerDisconnect("an error occurred trying to start your game.");
        }
        else
        {
            Reconnect();
        }
    }

    public override void OnOpen()
    {
        // Opening clears the event dispatcher, turns off chromatic aberration and depth of field
        // when they are present, and stops grounded movement.
        EventsDispatcher.ClearInstance();
        EventsDispatcher.Instance = null;
        if (GraphicsOptions.ChromaticAberration)
            GraphicsOptions.ChromaticAberration.value = 0f;
        if (GraphicsOptions.DepthOfField)
            GraphicsOptions.DepthOfField.active = false;
        if (GetComponent<CanvasGroup>())
            GetComponent<CanvasGroup>().alpha = 1;
        base.OnOpen();
        NetworkLibrary.CurrentUIScreen = EUIScreen.Disconnect;
        Player.instance.fpcontroller.isAvailableWhileGrounded = false;
    }

    public override void OnClose(bool closeCarouselUI = true)
    {
        base.OnClose(closeCarouselUI);

        showWhenReconnecting.SetActive(false);
        // Closing leaves a status hint in the countdown text and restores grounded movement and a
        // locked cursor.
        reconnectCountdown.text = "(check Discord for the latest status!)";
        NetworkLibrary.CurrentUIScreen = EUIScreen.Closed;
        Player.instance.fpcontroller.isAvailableWhileGrounded = true;
        Cursor.lockState = CursorLockMode.Locked; // #2379
    }

    public void BackToMainMenu()
    {
        AssetBundleManager.LoadSceneGroup("TITLE", new string[] { "CarouselUI" });
        // Servers are disconnected only when a connection attempt is still marked as in progress.
        if (NetworkingManager.Singleton.IsConnecting)
        {
            NetworkLibrary.DisconnectFromServers();
            NetworkingManager.Singleton.IsConnecting = false;
        }
    }
}
