using UnityEngine;

/// <summary>
/// Toggled headlamp that also eases its object's local rotation back toward identity every frame.
/// </summary>
public partial class Headlamp : MonoBehaviour
{
    [SerializeField]
    public GameObject mainObj;
    [SerializeField]
    public float lerpSpeed;
    public bool _isOn;
    public bool isOn { get { return _isOn; } }

    // Start is called at the beginning
    public void Start()
    {
    }

    // Update is called once per frame
    public void Update()
    {
        if (mainObj != null)
        {
            // Multiplying by deltaTime keeps the easing rate tied to time rather than frame rate.
            mainObj.transform.localRotation = Quaternion.Lerp(mainObj.transform.localRotation, Quaternion.identity, Time.deltaTime * lerpSpeed);
        }

        if (Input.GetKeyDown(KeyCode.V))
        {
            ToggleLight();
        }
    }

    public void ToggleLight()
    {
        if (_isOn)
        {
            TurnOff();
        }
        else
        {
            TurnOn();
        }
    }

    public void TurnOff()
    {
        // Turning off stops the lamp's own FMODAudioSource before the state changes.
        toggleSoundParams.Stop();
        _isOn = false;
        mainObj.SetActive(false);
    }

    public void TurnOn()
    {
        toggleSoundParams.Play();
        _isOn = true;
        mainObj.SetActive(true);
    }
}
