using UnityEngine;

/// <summary>
/// Storage slot variant used by the Inventory Core example.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Storage Slot")]
public class UIStorageSlot : UIItemSlot
{
	public UIItemStorage storage;
	public int slot = 0;

	/// <summary>
	/// Without storage the slot shows nothing, and Replace hands the item back unchanged, so it
	/// stays with the caller.
	/// </summary>
	protected override InvGameItem observedItem { get { return (storage != null) ? storage.GetItem(slot) : null; } }

	protected override InvGameItem Replace(InvGameItem item) { return (storage != null) ? storage.Replace(slot, item) : item; }	
}
