/*
 * Carousel page for the stats of one power network. OnOpen and OpenFor go through Open(int), which
 * records the network index and draws at once with SoftRefresh. Each ProcessInput first lets
 * ValidatePowerNetwork send server requests if the index changed, closes the menu when no network
 * is referenced, and in multiplayer updates the referenced network from the player's received
 * networks before base input handling. SoftRefresh fills the satisfaction, production and
 * accumulator bars, ranks the network's power types and draws the usage rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AwesomeCharts;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class PowerMenu : CarouselMenu
{
	[SerializeField] public TextMeshProUGUI title;

	[Space(10)]
	[SerializeField] public Image             satisfactionFill;

	[SerializeField] public TextMeshProUGUI satisfactionText;


	[Space(10)]
	[SerializeField] public Image productionFill;

	[SerializeField] public TextMeshProUGUI productionText;


	[Space(10)]
	[SerializeField] public Image          accumulatorFill;

	[SerializeField] public TextMeshProUGUI accumulatorText;

	[Space(10)]
	[SerializeField] public Gradient    fillGradient;

	[Space(10)]
	[SerializeField] public MachineUsageInfoUI[] powerUsageInfos;

	[Space(10)]
	[SerializeField] public CanvasGroup    networkSpecificInfoCG;

	[SerializeField] public CanvasGroup noNetworkMessage;

	[SerializeField] public LineChart usageChart;

	[SerializeField] [Range(-0, 0.5f)] public float smoothingRate;


	/// <summary>
	/// Four in single-player or before the local player exists; otherwise the local player's
	/// callout count.
	/// </summary>
	public int numMachinesToShow {
		get {
			if (FlowManager.isSinglePlayerGame) return 4;

			if (NetworkLibrary.LocalPlayer == null) return 4;

			return NetworkLibrary.LocalPlayer.numPowerMachineCallouts;
		}
	}

	public int powerNetworkIndex;
	public int _lastPowerNetworkIndex;

	public List<int> biggestPowerTypes; // index to biggest power item type to have first

	public int testVal;

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void OnOpen()
	{
		// This and, through Open, powerNetworkIndex get the same index, so ValidatePowerNetwork
		// sends no requests until powerNetworkIndex is changed later.
		_lastPowerNetworkIndex = NetworkLookup.singleton.powerNetworkLookup.GetIndex(NetworkLookup.singleton.referencedPowerNetwork);

		Open(_lastPowerNetworkIndex);
	}

	public override void OpenFor(GenericMachineInstanceRef machine)
	{
		// The first network whose devices include the machine is used; if none does, nothing
		// happens.
		PowerNetwork network = NetworkLookup.singleton.powerNetworkLookup.networks.Find(candidate => candidate.devices.Contains(machine));
		if (network == null)
			return;

		NetworkLookup.singleton.referencedPowerNetwork = network;
		OnOpen();
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void ProcessInput()
	{
		ValidatePowerNetwork();

		if (NetworkLookup.singleton.referencedPowerNetwork == null) {
			Close();
			return;
		}

		if (FlowManager.isSinglePlayerGame == false) {
			// Until the server has sent any networks the frame returns here, so base input
			// handling does not run.
			if (NetworkLibrary.LocalPlayer.receievedPowerNetworks.Length == 0) return;

			PowerNetwork updatedPowerRef =
				NetworkLibrary.LocalPlayer.receievedPowerNetworks[powerNetworkIndex];

			// The referenced object is kept and AssignInfoFrom is called on it, rather than the
			// reference being swapped for the received entry.
			NetworkLookup.singleton.referencedPowerNetwork.AssignInfoFrom(updatedPowerRef);
		}

		base.ProcessInput();
	}

	public PowerMenu()
	{
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public static void GetTranslatedEnergyUnits(ref float energyAmount, out string unitType)
	{
		CarouselEnergyUnitUtility.GetTranslatedEnergyUnits(ref energyAmount, out unitType);
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void SoftRefresh()
	{
		PowerNetwork network = NetworkLookup.singleton.referencedPowerNetwork;

		#region Satisfaction
		// Satisfaction and production both show providingResources / maxUsable: 750 of 1000 gives
		// fill 0.75 and text 75; with nothing provided the text is 0.
		satisfactionFill.fillAmount = ((float)network.providingResources / network.maxUsable);
		productionFill.fillAmount = ((float)network.providingResources / network.maxUsable);
		float prodAsPercent = 100 * ((float)network.providingResources / network.maxUsable);
		satisfactionText.text = network.providingResources > 0 ? prodAsPercent.ToString("n0") : "0";
		productionText.text = network.providingResources > 0 ? prodAsPercent.ToString("n0") : "0";

		SetFillImageVertGradientColor(ref satisfactionFill, satisfactionFill.fillAmount);
		SetFillImageVertGradientColor(ref productionFill, satisfactionFill.fillAmount);
		#endregion

		#region Accumulator
		// Both values are copied and converted into display units, so the network keeps its raw
		// amounts.
		float usedDisplay = network.totalUsedResources;
		float maxUsableDisplay = network.maxUsable;
		GetTranslatedEnergyUnits(ref usedDisplay, out string totalResourceUnitType1);
		GetTranslatedEnergyUnits(ref maxUsableDisplay, out string totalResourceUnitType2);
		float locMaxUsable=maxUsableDisplay;
		// With a zero maximum the divisor becomes Epsilon, so zero use shows an empty bar and any
		// positive use a full one, as Image clamps fillAmount to 0..1.
		if(locMaxUsable==0) {locMaxUsable=Mathf.Epsilon;}
		accumulatorFill.fillAmount   =  usedDisplay/locMaxUsable;
		accumulatorText.text         = $"<b>{usedDisplay}<color=#4d5eff>{totalResourceUnitType1}/</b>{maxUsableDisplay}{totalResourceUnitType2}";
		SetFillImageVertGradientColor(ref accumulatorFill, accumulatorFill.fillAmount);
		#endregion

		int numPowerTypes = network.powerTypeLookup.dict.Keys.Count;

		biggestPowerTypes = new List<int>();

		// Rebuilt on every refresh; each key's total, lookup value times producing machine count
		// plus recipe powerConsumption, is compared only with the current head: larger goes to the
		// front, otherwise to the back. Totals 5, 3, 8, 4 give 8, 5, 3, 4, so only the first entry
		// is the largest.
		for (var i = 0; i < numPowerTypes; i++) {

			var key = network.powerTypeLookup.dict.Keys.ElementAt(i);

			if (biggestPowerTypes.Count == 0) biggestPowerTypes.Add(key);
			else {
				int totalProductionOfFirstInList =
					network.powerTypeLookup.dict[biggestPowerTypes[0]] *
					ResourceQuery.GetMachinesThatProduceThisItem(biggestPowerTypes[0]).Count +
					Crafting.CraftingManager.recipeDictionary[biggestPowerTypes[0]].powerConsumption;

				var newTotalPowerForKey =
					network.powerTypeLookup.dict[key] *
					ResourceQuery.GetMachinesThatProduceThisItem(key).Count +
					Crafting.CraftingManager.recipeDictionary[key].powerConsumption;

				if (newTotalPowerForKey > totalProductionOfFirstInList) {
					biggestPowerTypes.Insert(0, key);
				} else { biggestPowerTypes.Add(key); }
			}
		}

		for (var i = 0; i < powerUsageInfos.Length; i++) {

			MachineUsageInfoUI powerUseInfo = powerUsageInfos[i];

			// With no power types every usage row is hidden.
			if (biggestPowerTypes.Count == 0) { powerUseInfo.GetCanvasGroup.alpha = 0; continue; }

			powerUseInfo.GetCanvasGroup.alpha = 1;

			// A row whose recipeID is not in the list gets -1 from IndexOf, clamped to 0, so it
			// draws the largest type.
			int index =
				Mathf.Clamp(biggestPowerTypes.IndexOf(powerUseInfo.recipeID),
							0, powerUsageInfos.Length);

			int numProducingMachines  = ResourceQuery.GetMachinesThatProduceThisItem(biggestPowerTypes[index]).Count;

			//  values used for power calcs include the idle consumption cost (name is wrong)
			int powerUsageFromProduction = network.powerTypeLookup.dict[biggestPowerTypes[index]] * numProducingMachines;
			
			int powerIdle = Crafting.CraftingManager.recipeDictionary[biggestPowerTypes[index]].powerConsumption;

			int totalPowerUsage = powerUsageFromProduction + powerIdle;

			float percentUsedWithIdle = (float)(totalPowerUsage / network.maxUsable);
			// Clamped so that supply above maxUsable counts as full satisfaction.
			float satisfactionPercent = Mathf.Clamp01((float) network.providingResources / network.maxUsable);

			float percentUsed = (float) (powerUsageFromProduction / network.maxUsable); // percent of total power used
			float percentUsedIfSatisfied = (float)((powerUsageFromProduction / network.maxAvailable)*satisfactionPercent);
			float percentIdle = (float) (powerIdle / network.maxUsable);

			powerUseInfo.powerUsage01.fillAmount = percentUsed;
			powerUseInfo.powerUsage02.fillAmount = percentUsedIfSatisfied;
			powerUseInfo.powerUsage01.fillAmount = percentUsedIfSatisfied;
			powerUseInfo.powerUsage02.fillAmount = percentIdle;
		}

		// The bars above are still written before this check; an empty network only swaps the info
		// panel for the message.
		if (network.devices.Count <= 0) {
			noNetworkMessage.alpha              = 1;
			networkSpecificInfoCG.alpha         = 0;

			return;
		}

		noNetworkMessage.alpha      = 0;
		networkSpecificInfoCG.alpha = 1;

	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void Open(int networkIndex)
	{
		powerNetworkIndex = networkIndex;

		// The index is in place before the page opens and draws.
		base.Open();

		SoftRefresh();
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void Open()
	{
		base.Open();
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void Close(bool closeCarousel = false)
	{
		// The lookup key release is sent before base.Close runs.
		NetworkLibrary.LocalPlayer.CmdReleasePowerNetworkLookupKey();

		base.Close(closeCarousel);
	}

	static void SetFillImageVertGradientColor(ref Image img, float col01)
	{
		// 0 gives red, 1 green and 0.5 the midpoint (0.5, 0.5, 0); values outside 0..1 are
		// clamped.
		img.color = Color.Lerp(Color.red,
							   Color.green,
							   Mathf.Clamp01(col01));
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override bool ShouldGrayOut()
	{
		return false;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void ValidatePowerNetwork()
	{
		if (FlowManager.isSinglePlayerGame) return;

		if (_lastPowerNetworkIndex == powerNetworkIndex) return;

		// The old key is released before the new index is recorded and its key, own power info and
		// statistics for numPowerMachineCallouts machines are requested.
		NetworkLibrary.LocalPlayer.CmdReleasePowerNetworkLookupKey();
		_lastPowerNetworkIndex = powerNetworkIndex;
		NetworkLibrary.LocalPlayer.CmdRequestPowerNetworkLookupKey(powerNetworkIndex);
		NetworkLibrary.LocalPlayer.CmdRequestOwnPowerInfoUpdate();
		NetworkLibrary.LocalPlayer.CmdStreamPowerNetworkStatistics(NetworkLibrary.LocalPlayer.numPowerMachineCallouts);

		//init chart here
		UpdateUsageChart(NetworkLookup.singleton.referencedPowerNetwork); // nab power data from network
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void UpdateUsageChart(PowerNetwork network)
	{
		return;
	}
}
