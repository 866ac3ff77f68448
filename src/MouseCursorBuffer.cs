/*
 * Holds the resource stack a player carries on the cursor (type, count, isActive) and moves it
 * between the player's server inventory, the crafting grids and machine inventory slots. The
 * pickup and transfer methods size each move from a SlotTransferMode: WholeStack takes the source
 * amount capped at ResourceStack.MAX_ITEMS_IN_STACK, HalfStack takes half of that rounded down,
 * and Single takes one, with non-stackable resources cut to one. The pickup and drop paths end in
 * the eight-argument DoTransferXResources, which changes the inventories, sends machine slot
 * deltas to clients, and refunds and clears the buffer when the transfer fails or clearBuffer is
 * set. The source fields remember which machine slot a pickup came from, so cancelling and
 * stack-size edits can return items there. While a GameContext exists, Update cancels the buffer
 * whenever no valid machine menu is open in player context.
 */
using Mirror;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using Rewired;

/// <summary>
/// Contains a count of items a client has picked up with a left/right-click in an inventory or machine.
/// </summary>
[Serializable]
public class MouseCursorBuffer
{
	/// <summary>
	/// Resource id of the held stack. Clear resets it to 0, and SetFromRecipe keeps it while
	/// replacing the count.
	/// </summary>
	public int type;
	/// <summary>
	/// Number of held items. Transfer code subtracts what was placed and floors the result at 0
	/// rather than letting it go negative.
	/// </summary>
	public int count;
	/// <summary>
	/// Whether the cursor holds anything. Each branch that drives count to 0 also sets this false,
	/// and most transfer code only subtracts from count while it is true.
	/// </summary>
	public bool isActive;

	public int prevCount;
	public int prevType;

	public int pendingCountChange;
	/// <summary>
	/// Requested change to the held count. HandleCountChange writes it, and CmdChangeHeldStackSize
	/// consumes it.
	/// </summary>
	public int desiredCountChange;

	/// <summary>
	/// Machine, inventory index and slot a pickup came from, set by InitSlotAssociation and
	/// TryCancel. DoCancel and DoChangeHeldStackSize return items there, and Clear resets these
	/// fields to Null, -1 and 0.
	/// </summary>
	public GenericMachineInstanceRef sourceMachine;
	public int sourceInventoryNum;
	public int sourceSlotNum;

	/// <summary>
	/// HandleCountChange divides this by the squared step size and clamps it to 0.1..0.2. It is
	/// reset to 0 when a failed transfer is discarded instead of refunded.
	/// </summary>
	private float _timeSinceLastIncrementChange;

	/// <summary>
	/// Built fresh from type and count on every read, so changing the returned stack does not
	/// change these int fields.
	/// </summary>
	public ResourceStack uiStack => new ResourceStack(type, count);
	public int uiCount => count;

	/// <summary>
	/// The single shared buffer kept on GameContext; other classes read and write it through this
	/// property.
	/// </summary>
	public static MouseCursorBuffer instance => GameContext.instance.pickedUpObjectCount;

	/// <summary>
	/// Cancels the held stack. If a machine menu is open, that machine becomes the refund target
	/// and the menu is closed before DoCancel returns the items.
	/// </summary>
	public void TryCancel()
	{
		// To cancel a transfer, the human must be controlling a machine.
		if (MenuSystem.openMachine != GenericMachineInstanceRef.Null)
		{
			// Taken before CloseMachine so the refund in DoCancel goes to the machine that was
			// open.
			sourceMachine = MenuSystem.openMachine;

			MenuSystem.CloseMachine();
		}

		// Since cancelling inventory items also restores the inventory that was affected, there's no need to reset the inventory.
		if (isActive)
		{
			// With nothing held no cancel runs, so sourceMachine keeps the machine set above until
			// the next Clear.
			CmdCancel();
		}
	}

	/// <summary>
	/// Picks up from a machine slot. The asserts require a valid machine, an existing inventory
	/// index, and a slot index below that inventory's slotMax.
	/// </summary>
	public void TryPickUpFromMachineSlot(GenericMachineInstanceRef targetMachine, int inventoryIndex, int slotNum, SlotTransferMode mode)
	{
		DebugUtility.Assert(targetMachine.isValid);
		DebugUtility.Assert(targetMachine.GetInventoriesList().Count() > inventoryIndex);
		DebugUtility.Assert(targetMachine.GetInventory(inventoryIndex).slotMax > 0);
		DebugUtility.Assert(targetMachine.GetInventory(inventoryIndex).slotMax > slotNum);
		try
		{
			// The source slot is recorded before anything moves, so a later cancel or stack-size
			// change knows where to return items.
			InitSlotAssociation(targetMachine, inventoryIndex, slotNum);
			// Example: with 37 in the slot and a stack cap of at least 37, WholeStack takes 37 and
			// HalfStack takes (int)18.5 = 18. Single always asks for one.
			int amountToTransfer = mode switch
			{
				SlotTransferMode.WholeStack => Mathf.Min(targetMachine.GetInventory(inventoryIndex).resources[slotNum].amount, ResourceStack.MAX_ITEMS_IN_STACK),
				SlotTransferMode.HalfStack => (int)(Mathf.Min(targetMachine.GetInventory(inventoryIndex).resources[slotNum].amount, ResourceStack.MAX_ITEMS_IN_STACK) * 0.5f),
				SlotTransferMode.Single => 1,
				_ => throw new ArgumentOutOfRangeException()
			};
			// Non-stackable resources are capped at one; Mathf.Min leaves a zero result at zero.
			if (ResourceInfo.GetInfo(targetMachine.GetInventory(inventoryIndex).resources[slotNum].resourceId).allowStacking == false)
			{
				amountToTransfer = Mathf.Min(amountToTransfer, 1);
			}
			// isPlayerInventory is true only when the machine's instanceId is 0.
			DoTransferXResources(amountToTransfer, mode, targetMachine.instanceId, inventoryIndex, slotNum, true, targetMachine.instanceId == 0);
		}
		catch (Exception e)
        {
            // Any exception here, including the ArgumentOutOfRangeException from an unknown mode,
            // is logged as a warning and not rethrown.
            DebugUtility.LogWarning("MouseCursorBuffer", e.Message);
            if(PersistentDataManager.SessionIsSinglePlayer())
            {
                // steamID can be 0 in single player, in which case we don't need to emit a bug report.
            }
            else
            {
                // On non-PC builds the condition is always true. On PC builds it checks that the
                // client is still connected.
                DebugUtility.Assert(DebugUtility.IS_PC_BUILD ? NetworkClient.isConnected : true, "Client couldn't find a lobby to associate this failed pickup attempt with.", logErrorOnFail: false);
            }
        }

	}

	///<summary>
	///Theoretically only ever invoked when this is running on the client side of a player's connection
	///</summary>
	public void TryPickUpFromMyInventory(int slotNum, SlotTransferMode mode)
	{
		DebugUtility.Assert(GetType().IsSubclassOf(typeof(NetworkBehaviour)) == false, "Invalid call to non-networked code, bailing out");

		// Reads the slot straight from the local player's server inventory, so slotNum must index
		// that list.
		NetworkInventorySlot targetedSlot = Player.instance.networkedPlayer.serverInventory.inventory[slotNum];
		int amountToTransfer = mode switch
		{
			SlotTransferMode.WholeStack => Mathf.Min(targetedSlot.quantity, ResourceStack.MAX_ITEMS_IN_STACK),
			SlotTransferMode.HalfStack => (int)(Mathf.Min(targetedSlot.quantity, ResourceStack.MAX_ITEMS_IN_STACK) * 0.5f),
			SlotTransferMode.Single => 1,
			_ => throw new ArgumentOutOfRangeException()
		};
		// This sets exactly one rather than using Mathf.Min. So a single non-stackable item picked
		// with HalfStack, where (int)(1 * 0.5) = 0, still moves one.
		if (ResourceInfo.GetInfo(targetedSlot.resID).allowStacking == false)
		{
			amountToTransfer = 1;
		}
		// Machine id 0 with inventory index -1 addresses the player's inventory, and both isPickup
		// and isPlayerInventory are true.
		DoTransferXResources(amountToTransfer, mode, 0, -1, slotNum, true, true);
	}

	/// <summary>
	/// Drops held items into a machine slot. Besides the slot checks, it requires a held stack.
	/// </summary>
	public void TryTransferToSlot(GenericMachineInstanceRef targetMachine, int inventoryIndex, int slotNum, SlotTransferMode mode)
	{
		DebugUtility.Assert(targetMachine.isValid);
		DebugUtility.Assert(targetMachine.GetInventoriesList().Count() > inventoryIndex);
		DebugUtility.Assert(targetMachine.GetInventory(inventoryIndex).slotMax > 0);
		DebugUtility.Assert(targetMachine.GetInventory(inventoryIndex).slotMax > slotNum);
		DebugUtility.Assert(isActive);

		// Sized from the held count, not from the slot. Example: holding 9 with HalfStack places
		// (int)4.5 = 4.
		int amountToTransfer = mode switch
		{
			SlotTransferMode.WholeStack => Mathf.Min(count, ResourceStack.MAX_ITEMS_IN_STACK),
			SlotTransferMode.HalfStack => (int)(Mathf.Min(count, ResourceStack.MAX_ITEMS_IN_STACK) * 0.5f),
			SlotTransferMode.Single => 1,
			_ => throw new ArgumentOutOfRangeException()
		};
		// Reads stacking through the shared instance, which is this object when called on the
		// GameContext buffer.
		if (GameContext.instance.pickedUpObjectCount.uiStack.resourceInfo.allowStacking == false)
		{
			amountToTransfer = Mathf.Min(amountToTransfer, 1);
		}

		// Machine id 0 transfers locally with clearBuffer set, so the buffer is emptied afterwards
		// whatever count remains. Any other machine goes through CmdTransferResources.
		if (targetMachine.instanceId == 0)
        {
            DoTransferXResources(amountToTransfer, mode, targetMachine.instanceId, inventoryIndex, slotNum, false, true,
                true);
        }
        else
        {
            CmdTransferResources(mode, targetMachine, inventoryIndex, slotNum, amountToTransfer);
        }
	}

	/// <summary>
	/// When exactly one item is held, it goes to the first slot, in inventory then slot order, that
	/// already holds the same resource type. Otherwise, or if no slot matches, the drop goes to
	/// slot 0.
	/// </summary>
	public void TryTransferToMachine(GenericMachineInstanceRef targetMachine, SlotTransferMode mode)
	{
		// Only changed just before returning from the loop, so the fallback call always uses
		// inventory 0.
		int checkMachineInventoryID = 0;
		if (count == 1)
		{
			for (int i = 0; i < targetMachine.GetInventoriesList().Length; ++i)
			{
				for (int j = 0; j < targetMachine.GetInventory(i).slotMax; ++j)
				{
					if (targetMachine.GetInventory(i).resources[j].resourceId == type)
					{
						checkMachineInventoryID = i;
						TryTransferToSlot(targetMachine, i, j, mode);
						return;
					}
				}
			}
		}
		TryTransferToSlot(targetMachine, checkMachineInventoryID, 0, mode);
	}

	/// <summary>
	/// Drops held items into one player inventory slot with clearBuffer false, so any remainder
	/// stays on the cursor.
	/// </summary>
	public void TryTransferToMyInventorySlot(SlotTransferMode mode, int slotNum)
	{
		DebugUtility.Assert(isActive);

		int amountToTransfer = mode switch
		{
			SlotTransferMode.WholeStack => Mathf.Min(count, ResourceStack.MAX_ITEMS_IN_STACK),
			SlotTransferMode.HalfStack => (int)(Mathf.Min(count, ResourceStack.MAX_ITEMS_IN_STACK) * 0.5f),
			SlotTransferMode.Single => 1,
			_ => throw new ArgumentOutOfRangeException()
		};
		if (isActive && uiStack.resourceInfo.allowStacking == false)
		{
			amountToTransfer = Mathf.Min(amountToTransfer, 1);
		}
		DoTransferXResources(amountToTransfer, mode, 0, -1, slotNum, false, true);
	}

	/// <summary>
	/// Picks a player inventory slot near the selected hotbar slot and drops the held stack into
	/// it. If no slot passes CanUseSlot, nothing happens and the stack stays held.
	/// </summary>
	public void TryTransferToMyInventory(SlotTransferMode mode)
	{
		DebugUtility.Assert(isActive);

        List<int> validInventorySlots = new();
		for (int i = 0; i < Player.instance.networkedPlayer.serverInventory.inventory.Count; ++i)
        {
            if(Player.instance.networkedPlayer.serverInventory.CanUseSlot(i, count, type))
            {
                validInventorySlots.Add(i);
            }
		}
        if(validInventorySlots.Count > 0)
        {
            // For selections 1 to 9, the search tries the slot one below the selection, walks down
            // to 0, wraps to 9 and ends on the selection itself. Selection 0 tries 9 down to 2,
            // then 0, then 1. Example: selection 3 with valid slots {5, 7} tests 2, 1, 0, 9 and 8,
            // then lands on 7. Any other selection takes the first valid slot.
            int bestInventorySlot = ToolbarUI.instance.currentHotbarSelection switch
            {
                0 => validInventorySlots.Contains(9) 
                    ? 9
                    : validInventorySlots.Contains(8)
                        ? 8
                        : validInventorySlots.Contains(7) 
                            ? 7
                            : validInventorySlots.Contains(6)
                                ? 6
                                : validInventorySlots.Contains(5)
                                    ? 5
                                    : validInventorySlots.Contains(4)
                                        ? 4
                                        : validInventorySlots.Contains(3)
                                            ? 3
                                            : validInventorySlots.Contains(2)
                                                ? 2
                                                : validInventorySlots.Contains(0)
                                                    ? 0
                                                    : 1,
                1 => validInventorySlots.Contains(0)
                    ? 0
                    : validInventorySlots.Contains(9) 
                        ? 9
                        : validInventorySlots.Contains(8)
                            ? 8
                            : validInventorySlots.Contains(7) 
                                ? 7
                                : validInventorySlots.Contains(6)
                                ? 6
                                    : validInventorySlots.Contains(5)
                                        ? 5
                                        : validInventorySlots.Contains(4)
                                            ? 4
                                            : validInventorySlots.Contains(3)
                                                ? 3
                                                : validInventorySlots.Contains(2)
                                                    ? 2
                                                    : 1,
                
                2 => validInventorySlots.Contains(1)
                    ? 1
                    : validInventorySlots.Contains(0)
                        ? 0
                        : validInventorySlots.Contains(9)
                            ? 9
                            : validInventorySlots.Contains(8)
                                ? 8
                                : validInventorySlots.Contains(7) 
                                    ? 7
                                    : validInventorySlots.Contains(6) ? 6
                                        : validInventorySlots.Contains(5) ? 5
                                        : validInventorySlots.Contains(4) ? 4
                                        : validInventorySlots.Contains(3) ? 3
                                        : 2,
                
                3 => validInventorySlots.Contains(2)
                    ? 2
                    : validInventorySlots.Contains(1)
                        ? 1
                        : validInventorySlots.Contains(0)
                            ? 0
                            : validInventorySlots.Contains(9)
                                ? 9
                                : validInventorySlots.Contains(8)
                                    ? 8
                                    : validInventorySlots.Contains(7) ? 7
                                        : validInventorySlots.Contains(6) ? 6
                                        : validInventorySlots.Contains(5) ? 5
                                        : validInventorySlots.Contains(4) ? 4
                                        : 3,
                
                4 => validInventorySlots.Contains(3)
                    ? 3
                    : validInventorySlots.Contains(2)
                        ? 2
                        : validInventorySlots.Contains(1)
                            ? 1
                            : validInventorySlots.Contains(0)
                                ? 0
                                : validInventorySlots.Contains(9)
                                    ? 9
                                    : validInventorySlots.Contains(8)
                                        ? 8
                                        : validInventorySlots.Contains(7) ? 7
                                            : validInventorySlots.Contains(6) ? 6
                                            : validInventorySlots.Contains(5) ? 5
                                            : 4,
                
                5 => validInventorySlots.Contains(4)
                    ? 4
                    : validInventorySlots.Contains(3)
                        ? 3
                        : validInventorySlots.Contains(2)
                            ? 2
                            : validInventorySlots.Contains(1)
                                ? 1
                                : validInventorySlots.Contains(0)
                                    ? 0
                                    : validInventorySlots.Contains(9)
                                        ? 9
                                        : validInventorySlots.Contains(8)
                                            ? 8
                                            : validInventorySlots.Contains(7) ? 7
                                                : validInventorySlots.Contains(6) ? 6
                                                : 5,
                
                6 => validInventorySlots.Contains(5) ? 5
                    : validInventorySlots.Contains(4)
                        ? 4
                        : validInventorySlots.Contains(3)
                            ? 3
                            : validInventorySlots.Contains(2)
                                ? 2
                                : validInventorySlots.Contains(1)
                                    ? 1
                                    : validInventorySlots.Contains(0)
                                        ? 0
                                        : validInventorySlots.Contains(9)
                                            ? 9
                                            : validInventorySlots.Contains(8)
                                                ? 8
                                                : validInventorySlots.Contains(7)
                                                    ? 7
                                                    : 6,
                
                7 => validInventorySlots.Contains(6)
                    ? 6
                    : validInventorySlots.Contains(5)
                        ? 5
                        : validInventorySlots.Contains(4)
                            ? 4
                            : validInventorySlots.Contains(3)
                                ? 3
                                : validInventorySlots.Contains(2)
                                    ? 2
                                    : validInventorySlots.Contains(1)
                                        ? 1
                                        : validInventorySlots.Contains(0)
                                            ? 0
                                            : validInventorySlots.Contains(9)
                                                ? 9
                                                : validInventorySlots.Contains(8)
                                                    ? 8
                                                    : 7,
                
                8 => validInventorySlots.Contains(7) ? 7
                    : validInventorySlots.Contains(6)
                        ? 6
                        : validInventorySlots.Contains(5)
                            ? 5
                            : validInventorySlots.Contains(4)
                                ? 4
                                : validInventorySlots.Contains(3)
                                    ? 3
                                    : validInventorySlots.Contains(2)
                                        ? 2
                                        : validInventorySlots.Contains(1)
                                            ? 1
                                            : validInventorySlots.Contains(0)
                                                ? 0
                                                : validInventorySlots.Contains(9)
                                                    ? 9
                                                    : 8,
                
                9 => validInventorySlots.Contains(8)
                    ? 8
                    : validInventorySlots.Contains(7)
                        ? 7
                        : validInventorySlots.Contains(6)
                            ? 6
                            : validInventorySlots.Contains(5)
                                ? 5
                                : validInventorySlots.Contains(4)
                                    ? 4
                                    : validInventorySlots.Contains(3)
                                        ? 3
                                        : validInventorySlots.Contains(2)
                                            ? 2
                                            : validInventorySlots.Contains(1)
                                                ? 1
                                                : validInventorySlots.Contains(0)
                                                    ? 0
                                                    : 9,
                _ => validInventorySlots[0]
            };
            // The last choice of each case is returned unchecked. So when none of slots 0 to 9 is
            // valid, for example only slot 11 is, this falls back to the first valid slot.
            if (!validInventorySlots.Contains(bestInventorySlot))
                bestInventorySlot = validInventorySlots[0];
            TryTransferToMyInventorySlot(mode, bestInventorySlot);
        }
    }

	/// <summary>
	/// Invoked from a client a player is controlling after requesting a change in quantity to the stack
	/// </summary>
	/// <param name="numChanged"></param>
	public void TryAdjustStackCount(int numChanged)
	{
		if (NetworkClient.isConnected)
		{
			CmdChangeHeldStackSize();
		}
		else
		{
			DoChangeHeldStackSize(numChanged);
		}
	}

	/// <summary>
	/// Runs DoCancel locally; TryCancel calls it only while a stack is held.
	/// </summary>
	public void CmdCancel()
	{
		DoCancel();
	} 
	
	/// <summary>
	/// Reads desiredCountChange and zeroes it before applying, so a repeat call applies nothing
	/// new.
	/// </summary>
	public void CmdChangeHeldStackSize()
	{
		DebugUtility.Print("Changing the size of the held stack by", $"{desiredCountChange}");
		int checkDeltaChange = desiredCountChange;
		desiredCountChange = 0;
		DoChangeHeldStackSize(checkDeltaChange);
	}

	/// <summary>
	/// In a local session, DoTransferResources recomputes the amount from the slot and the passed
	/// amount is ignored. Otherwise the passed amount is applied with clearBuffer false.
	/// </summary>
	public void CmdTransferResources(SlotTransferMode mode, GenericMachineInstanceRef machine, int machineInventoryIndex, int targetSlotNum,
		int amountToTransfer, bool isPickup = false)
	{
		if (GameContext.instance.serverState == GameContext.HeadlessServerState.LocalSession)
			DoTransferResources(mode, machine.instanceId, machineInventoryIndex, targetSlotNum, isPickup, isPlayerInventory: false);
		else
			DoTransferXResources(amountToTransfer, mode, machine.instanceId, machineInventoryIndex, targetSlotNum, isPickup, false, clearBuffer: false);
	}

	/// <summary>
	/// This is called from the client that is trying to pick up or add to, or empty if holding nothing, the held resource stack
	/// </summary>
	public void DoCancel()
	{
		if (sourceMachine != GenericMachineInstanceRef.Null)
		{
			DebugUtility.Print("Canceling the transfer by", $"{(int)SlotTransferMode.CancelTransfer}");
			bool machineTransferSuccess = sourceMachine.GetInventory(sourceInventoryNum).resources[sourceSlotNum].TryAddQuantity(Mathf.Abs(count));
			// Only machines whose game object carries a NetworkIdentity get the client inventory
			// update.
			NetworkIdentity machineActor = sourceMachine.GetCommonInfo().myGameObject?.GetComponent<NetworkIdentity>();
			if (machineActor != null)
			{
				MachineInventoryChange inventoryChange = new MachineInventoryChange();
				inventoryChange[sourceInventoryNum] = new List<NetworkInventorySlot>();
				inventoryChange[sourceInventoryNum].Add(new NetworkInventorySlot(type, Mathf.Abs(count)) {slotIndex = sourceSlotNum});
				sourceMachine.UpdateClientInventories(inventoryChange);
			}
			DebugUtility.Assert(machineTransferSuccess);
		}
		// CancelTransfer with clearBuffer set always ends in Clear, which also drops the source
		// association.
		DoTransferXResources(count, SlotTransferMode.CancelTransfer,0, sourceInventoryNum, sourceSlotNum, false, true, true);
	}

	/// <summary>
	/// Applies a signed change to the held count and the opposite change to the source machine
	/// slot. Example: delta +3 takes 3 out of the source slot and adds 3 to count, while delta -2
	/// puts 2 back. Returns false only when the source slot refuses the quantity change.
	/// </summary>
	public bool DoChangeHeldStackSize(int deltaCount)
	{
		DebugUtility.Print("Changing the size of the held stack by", $"{deltaCount}");
		bool successfulTransfer = true;
		GenericMachineInstanceRef machineReference = GenericMachineInstanceRef.Null;
		int machineInventoryID = -1;
		if (sourceMachine != GenericMachineInstanceRef.Null)
		{
			machineReference = sourceMachine;
			machineInventoryID = sourceInventoryNum;
		}

		// A zero delta only marks the buffer active and reports success, even when count is 0.
		if (deltaCount == 0)
		{
			isActive = true;
			return true;
		}
		// count moves only while active, and a stack that reaches 0 becomes inactive.
		if (isActive)
		{
			count += deltaCount;
		}
		if (count == 0)
		{
			isActive = false;
		}

		// Figuring out where to put the items:
		if (sourceMachine != GenericMachineInstanceRef.Null)
		{
			// A source reference that is not valid counts as success.
			successfulTransfer &= machineReference.isValid ? machineReference.GetInventory(machineInventoryID).resources[sourceSlotNum].TryAddQuantity(-deltaCount) : true; // Always assume it doesn't modify the direction on the backend side if it's coming here, since it is meant to be used for the server's instance of it.
		}
		else if (isActive && (count == 0))
		{
			// transfer count worth of stuff from slot inventory over to your hand
			successfulTransfer &= (deltaCount >= 0 || sourceMachine.GetInventory(sourceInventoryNum).resources[sourceSlotNum].TryAddQuantity(Mathf.Abs(count)));
		}
		// Clients receive a slot entry at the source slot index whose quantity is deltaCount, the
		// buffer's change.
		if (machineReference != GenericMachineInstanceRef.Null)
		{
			NetworkIdentity machineActor = machineReference.GetCommonInfo().myGameObject?.GetComponent<NetworkIdentity>();
			if (machineActor != null)
			{
				MachineInventoryChange inventoryChange = new MachineInventoryChange();
				inventoryChange[sourceInventoryNum] = new List<NetworkInventorySlot>();
				inventoryChange[sourceInventoryNum].Add(new NetworkInventorySlot(type, deltaCount) {slotIndex = sourceSlotNum});
				machineReference.UpdateClientInventories(inventoryChange);
			}
		}

		return successfulTransfer;
	}

	/// <summary>
	/// This is called from the client that is trying to pick up or add to the held resource stack
	/// </summary>
	public void DoTransferResources(SlotTransferMode mode, uint machineId, int machineInventoryIndex, int targetSlotNum, bool isPickup, bool isPlayerInventory)
	{
		GenericMachineInstanceRef machine = MachineManager.Instance.machineRefById[machineId];
		var startResourceQuantity = machine != GenericMachineInstanceRef.Null ? machine.GetInventory(machineInventoryIndex).resources[targetSlotNum].amount : Player.instance.networkedPlayer.serverInventory.inventory[targetSlotNum].quantity;
		int amountToTransfer = mode switch
		{
			SlotTransferMode.WholeStack => Mathf.Min(startResourceQuantity, ResourceStack.MAX_ITEMS_IN_STACK),
			SlotTransferMode.HalfStack => (int)(Mathf.Min(startResourceQuantity, ResourceStack.MAX_ITEMS_IN_STACK) * 0.5f),
			SlotTransferMode.Single => 1,
			_ => throw new ArgumentOutOfRangeException()
		};
		// While holding, the amount cannot exceed the held count. Example: a slot of 40 with
		// WholeStack and 12 held moves 12, given a stack cap of at least 40.
		if (isActive && count < amountToTransfer)
		{
			amountToTransfer = count;
		}
		DoTransferXResources(amountToTransfer, mode, machineId, machineInventoryIndex, targetSlotNum, isPickup, isPlayerInventory);
	}

	/// <summary>
	/// Caps the amount at one when the resource involved is non-stackable, then runs the full
	/// transfer with clearBuffer false.
	/// </summary>
	public void DoTransferXResources(int numToTransfer, SlotTransferMode modeContext, uint machineId, int machineInventoryIndex, int targetSlotNum, bool isPickup,
		bool isPlayerInventory)
	{
		MachineManager.Instance.TryGetMachineRef(machineId, out GenericMachineInstanceRef machine);
        // The resource checked is the machine slot's if a machine was found, the held stack's when
        // placing, or the player slot's when picking up.
        ResourceStack transferringSlot = machine != GenericMachineInstanceRef.Null ? machine.GetInventory(machineInventoryIndex).resources[targetSlotNum] : !isPickup ? uiStack : new ResourceStack(Player.instance.networkedPlayer.serverInventory.inventory[targetSlotNum].resID, Player.instance.networkedPlayer.serverInventory.inventory[targetSlotNum].quantity);
		if (ResourceInfo.GetInfo(transferringSlot.resourceId).allowStacking == false)
		{
			numToTransfer = Mathf.Min(numToTransfer, 1);
		}
		DoTransferXResources(numToTransfer, modeContext, machineId, machineInventoryIndex, targetSlotNum, isPickup, isPlayerInventory, false);
	}

	/// <summary>
	/// Builds an InventoryWrapper for the player side and applies the mode, then sends machine slot
	/// deltas to clients. Finally it refunds and clears when the transfer failed or clearBuffer is
	/// set.
	/// </summary>
	public void DoTransferXResources(int numToTransfer, SlotTransferMode modeContext, uint machineId, int machineInventoryIndex, int targetSlotNum, bool isPickup, bool isPlayerInventory, bool clearBuffer)
	{
		DebugUtility.Print("Transfering", $"{numToTransfer} in {modeContext} mode to machine {machineId}'s inventory {machineInventoryIndex} at {targetSlotNum}");
		MachineManager.Instance.TryGetMachineRef(machineId, out GenericMachineInstanceRef machine);
		InventoryWrapper playerInv = null;
		if (isPlayerInventory)
		{
			// Without an active client, the player inventory is always used. Any displayed
			// category other than the three handled below leaves playerInv null.
			InventoryWrapper.Category state = NetworkClient.active ? Player.instance.crafting.displayedCategory : InventoryWrapper.Category.PlayerInventory;
			if (state == InventoryWrapper.Category.PlayerInventory)
			{
				playerInv = new InventoryWrapper(Player.instance.networkedPlayer.serverInventory.inventory);
			}
			else if (state == InventoryWrapper.Category.PlayerCrafting)
			{
				// state is captured as PlayerCrafting in this closure, so the push callback
				// animates the fabrication grid.
				playerInv = new InventoryWrapper(InventoryWrapper.Category.PlayerCrafting, push: (InventoryWrapper.Category pushedCategory, int numToPush, int resId) =>
				        {
					        if (state == InventoryWrapper.Category.PlayerCrafting)
					        {
						        Player.instance.crafting.fabricationSlotGrid.GetComponent<InventoryGridUI>().DoPushAnimation();
					        }
					        else if (state == InventoryWrapper.Category.BaseCrafting)
					        {
						        Player.instance.crafting.baseCraftingGrid.GetComponent<InventoryGridUI>().DoPushAnimation();
					        }
				        });
			}
			else if (state == InventoryWrapper.Category.BaseCrafting)
			{
				// Here state is BaseCrafting, so the push callback animates the base crafting
				// grid.
				playerInv = new InventoryWrapper(InventoryWrapper.Category.BaseCrafting, push: (InventoryWrapper.Category pushedCategory, int numToPush, int resId) =>
				        {
					        if (state == InventoryWrapper.Category.PlayerCrafting)
					        {
						        Player.instance.crafting.fabricationSlotGrid.GetComponent<InventoryGridUI>().DoPushAnimation();
					        }
					        else if (state == InventoryWrapper.Category.BaseCrafting)
					        {
						        Player.instance.crafting.baseCraftingGrid.GetComponent<InventoryGridUI>().DoPushAnimation();
					        }
				        });
			}
		}
		else
		{
			// For non-player transfers, the machine itself is wrapped as the player side.
			playerInv = new InventoryWrapper(machine);
		}

		List<NetworkInventorySlot> machineSlotDelta = null; // We want to return this to the pool ourselves once we know if we're going to use it
		bool successfulTransfer = true;
		switch (modeContext)
		{
		case SlotTransferMode.WholeStack:
		case SlotTransferMode.HalfStack:
		{
			// testing adding the held items to the machine's slot
			// need to add numToTransfer incase the server's copy didn't match the sent over value
			if (machine != GenericMachineInstanceRef.Null)
			{
				machineSlotDelta = new List<NetworkInventorySlot>();
				// Places into the machine slot when not picking up and takes from it when picking
				// up. machineSlotDelta collects the slot changes sent to clients further down.
				successfulTransfer &= playerInv.TransferResources(machine.GetInventory(machineInventoryIndex), numToTransfer, targetSlotNum, directionIn: !isPickup, changeOutput: machineSlotDelta);
			}
			else if (isPickup)
			{
				// A pickup from the player's own inventory removes the amount and replaces the
				// buffer with it through InitStack. The break skips the count subtraction below.
				int pickedResId = Player.instance.networkedPlayer.serverInventory.inventory[targetSlotNum].resID;
				successfulTransfer &= Player.instance.networkedPlayer.serverInventory.TryRemoveResourceOrQuantity(pickedResId, numToTransfer);
				InitStack(new NetworkInventorySlot(pickedResId, numToTransfer));
				break;
			}
			else
			{
				// Placing into the player's inventory succeeds only if the whole amount was added.
				successfulTransfer &= Player.instance.networkedPlayer.serverInventory.TryAddResourceOrQuantity(type, numToTransfer, out _) == numToTransfer;
			}
			if (isActive)
			{
				// Example: holding 10 and placing 4 leaves 6, while placing 15 leaves 0 and the
				// buffer goes inactive.
				count = Mathf.Max(count - numToTransfer, 0);
			}
			if (count == 0)
			{
				isActive = false;
			}
			break;
		}
		case SlotTransferMode.Single:
			// transfer one from mouse slot, including updating resourcestack, resource id, and isActive
			// need to check the below incase the transfer fails, or the server's copy didn't match the sent over value
			machineSlotDelta = new List<NetworkInventorySlot>();
			// A valid machine moves one through its slot. Otherwise a pickup moves one through the
			// player inventory list, and a drop adds one of the held type to the player inventory.
			successfulTransfer &= machine.isValid ? playerInv.TransferResources(machine.GetInventory(machineInventoryIndex), 1,
				targetSlotNum, directionIn: !isPickup, changeOutput: machineSlotDelta) : isPickup ? playerInv.TransferResources(Player.instance.networkedPlayer.serverInventory.inventory, 1,
				targetSlotNum, directionIn: !isPickup, changeOutput: machineSlotDelta) : Player.instance.networkedPlayer.serverInventory.TryAddResourceOrQuantity(type, 1, out _) == 1;
			
			if (isActive)
			{
				count = Mathf.Max(count - 1, 0);
			}

			if (count == 0)
			{
				isActive = false;
			}
			break;
		case SlotTransferMode.SetFromRecipe:
		{
			// fired from recipe selection process, which handles removing items from the machine slot and updating the mouse slot / input slots accordingly
			int recipeType = type;
			// Clear resets the type, so it is saved first and restored afterwards. The source
			// association is dropped and count becomes numToTransfer.
			Clear();
			type = recipeType;
			count = numToTransfer;
			isActive = true;
			break;
		}
		case SlotTransferMode.ConsumeFromMachine:
			{
				machineSlotDelta = new List<NetworkInventorySlot>();
				// The roles are reversed here: the machine inventory is the caller and moves
				// numToTransfer into playerInv.
				successfulTransfer &= machine.GetInventory(machineInventoryIndex).TransferResources(playerInv, numToTransfer, targetSlotNum, directionIn: !isPickup, changeOutput: machineSlotDelta);
				break;
			}
		case SlotTransferMode.CancelTransfer:
		{
			// reset the player and machine inventory to what they were before transferring started
			if (!isPickup && machine != GenericMachineInstanceRef.Null)
			{
				machineSlotDelta = new List<NetworkInventorySlot>();
				// Puts numToTransfer back into the machine slot before clearing. Pickups and
				// player-inventory cancels only clear.
				successfulTransfer &= playerInv.TransferResources(machine.GetInventory(machineInventoryIndex), numToTransfer, targetSlotNum, directionIn: true, changeOutput: machineSlotDelta);
			}
			Clear();
			break;
		} 
        default:
            // Any other mode throws after the player side was built but before any inventory is
            // touched.
            throw new ArgumentOutOfRangeException();
        }

		DebugUtility.Assert(successfulTransfer);
		// The player display refresh and client deltas happen only for machine transfers; an empty
		// delta list is just cleared.
		if (machine != GenericMachineInstanceRef.Null)
		{
			if (isPlayerInventory)
			{
				NetworkedPlayer.DisplayInventory(playerInv, true);
			}

			if (machineSlotDelta?.Count > 0)
			{
				
				MachineInventoryChange machineDelta = new MachineInventoryChange
				{
					[machineInventoryIndex] = machineSlotDelta
				};
				machine.UpdateClientInventories(machineDelta);
				machineSlotDelta?.Clear();
			}
			else
			{
				machineSlotDelta?.Clear();
			}
		}
		
		// If the server didn't correctly resolve the transfer
		if (!successfulTransfer || clearBuffer)
		{
			// If we're trying to push back an item that the player can't pick back up
			if (Player.instance.networkedPlayer.serverInventory.GetResourceAmount(type) == 0)
			{
				// Just make the items disappear - doesn't make much sense to return it to the player forcefully
				_timeSinceLastIncrementChange = 0.0f;
			}
			else
			{
				// Do a refund
				count = uiStack.resourceInfo.allowStacking ? Player.instance.networkedPlayer.serverInventory.GetResourceAmount(type) : count;
				// The refund moves uiCount opposite to the forward transfer, which used
				// directionIn = !isPickup. When stacking, uiCount is the player's total of that
				// type, just written into count.
				successfulTransfer &= machine.isValid ? playerInv.TransferResources(machine.GetInventory(machineInventoryIndex), uiCount,
					targetSlotNum, directionIn: isPickup) : playerInv.TransferResources(Player.instance.networkedPlayer.serverInventory.inventory, uiCount,
					targetSlotNum, directionIn: isPickup);
			}
			// Clear runs after both the discard and the refund, so the buffer is always empty when
			// this block ends.
			Clear();
			InventoryUI manager = InventoryUI.instance;
			if (manager != null)
			{
				manager.OnUpdateUI();
			}
		}
	}

	/// <summary>
	/// Only records the source; it moves no items.
	/// </summary>
	public void InitSlotAssociation(GenericMachineInstanceRef newSourceMachine, int newSourceInventoryNum, int newSourceSlotNum)
	{
		sourceMachine = newSourceMachine;
		sourceInventoryNum = newSourceInventoryNum;
		sourceSlotNum = newSourceSlotNum;
	}

	/// <summary>
	/// Replaces the held stack with the given slot. A quantity of zero or less leaves the buffer
	/// cleared, with the source association also reset.
	/// </summary>
	public void InitStack(NetworkInventorySlot slot)
	{
		Clear();
		if (slot.quantity <= 0)
			return;
		type = slot.resID;
		count = slot.quantity;
		isActive = true;
	}

	/// <summary>
	/// Cancels the held stack when a danger confirmation is open, when outside player context,
	/// while paused, or when no valid machine is open.
	/// </summary>
	public void Update()
	{
		if (GameContext.instance != null)
		{
			if (GameContext.instance.confirmDangerActive != null || !MenuSystem.isPlayerContext ||
			    MenuSystem.openMenus.Contains(MenuType.Pause) || MenuSystem.openMachine == GenericMachineInstanceRef.Null || !MenuSystem.openMachine.isValid)
			{
				TryCancel();
			}
		}
	}

	/// <summary>
	/// Example: 3 of a non-stackable resource gives 1, and 80 of a stackable one gives min(80,
	/// MAX_ITEMS_IN_STACK). An empty stack gives 0.
	/// </summary>
	public int GetNumAvailableToPickUp()
	{
		return uiStack.isEmpty ? 0 : uiStack.resourceInfo.allowStacking ? Mathf.Min(uiStack.amount, ResourceStack.MAX_ITEMS_IN_STACK) : Mathf.Min(uiStack.amount, 1);
	}

	/// <summary>
	/// Turns a requested new count into desiredCountChange; the request is ignored while nothing is
	/// held.
	/// </summary>
	public void HandleCountChange(int newCount, bool playerInitiated)
	{
		if (isActive == false)
			return;
		// Changes not made by the player pass the raw difference through, with no clamp, sound or
		// modifier.
		if (playerInitiated == false)
		{
			desiredCountChange = newCount - count;
			return;
		}
		// Taken before clamping, so it is the raw requested step.
		float multiplier = newCount - count;
		// Example: holding 5 of a stackable item and asking for 6 gives a delta of 1, or 10 while
		// the SlotModificationModifier button is held. A non-stackable stack clamps the request to
		// 0..1.
		newCount = Mathf.Clamp(newCount, 0, uiStack.resourceInfo.allowStacking ? ResourceStack.MAX_ITEMS_IN_STACK : 1);
		if (count < newCount) // if we're increasing the number
		{
			AudioManager.TryPlayOneShot(AudioDefines.instance.mainMenu_ToggleOn);
		}
		else
		{
			AudioManager.TryPlayOneShot(AudioDefines.instance.mainMenu_ToggleOff);
		}
		int countDelta = newCount - count;
		desiredCountChange = ReInput.players.GetPlayer(0).GetButton("SlotModificationModifier") ? countDelta * 10 : countDelta;

		// Example: 0.15 divided by a step of 2 squared is 0.0375, which is clamped up to 0.1 and
		// so triggers the prompt override below.
		_timeSinceLastIncrementChange = Mathf.Clamp(_timeSinceLastIncrementChange / (multiplier * multiplier), 0.1f, 0.2f);
		if (_timeSinceLastIncrementChange == 0.1f)
		{
			InteractPromptUI.instance.maxPromptOverride = new InteractPromptUI.PromptOverride(true, "Yeah, I got it! I got it.", "[AAAAAAAAAAAAA]", ColorLib.YellowStatusWarning, 1.0f);
		}
	}

	/// <summary>
	/// Resets the whole buffer, including the source association, to Null with inventory -1 and
	/// slot 0. isActive false marks the buffer empty.
	/// </summary>
	public void Clear()
	{
		type = 0;
		count = 0;

		prevType = 0;
		prevCount = 0;

		sourceMachine = GenericMachineInstanceRef.Null;

		sourceSlotNum = 0;
		sourceInventoryNum = -1;

		isActive = false;
	}
}
