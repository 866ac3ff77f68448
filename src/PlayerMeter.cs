/*
 * Tracks the player's energy: Start loads the maximum and gain rate from BalancingData, Update
 * adds rate times frame time outside Build mode, capped at the maximum, and pushes the ratio to
 * the fill bar.
 */
using UnityEngine;

public class PlayerMeter : MonoBehaviour
{
    [SerializeField] public float maxAmount;
    [SerializeField] public float depreciationSpeed;
    [SerializeField] public MeterUI ui;

    public float currentAmount = 0;

    public float fillAmount
    {
        get
        {
            // Example: 30 of 100 gives 0.3.
            return currentAmount / maxAmount;
        }
    }

    public void Start()
    {
        maxAmount = BalancingData.settings.playerMaxEnergy;
        depreciationSpeed = BalancingData.settings.playerEnergyGainRate;
    }

    public void Update()
    {
        if (GameModeManager.ActionMode != ActionMode.Build)
        {
            Refill(Time.deltaTime * depreciationSpeed);
        }
        ui.fillBar.fillAmount = fillAmount;
    }

    public void Refill()
    {
        currentAmount = maxAmount;
    }

    public void Refill(float amount)
    {
        currentAmount += amount;

        currentAmount = Mathf.Min(currentAmount, maxAmount);
    }
}
