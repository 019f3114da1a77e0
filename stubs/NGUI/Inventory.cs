// Stands in for NGUI's Inventory example (InvBaseItem, InvGameItem, InvDatabase, InvEquipment, UIItemStorage, UIItemSlot).
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>An item template held by an InvDatabase.</summary>
[Serializable]
public class InvBaseItem
{
	public enum Slot { None, Weapon, Shield, Body, Shoulders, Bracers, Boots, Trinket, _LastDoNotUse }

	public int id16;
	public string name;
	public Slot slot = Slot.None;
	public int minItemLevel = 1;
	public int maxItemLevel = 50;
	/// <summary>Prefab attached at the InvAttachmentPoints of the item's slot when it is equipped.</summary>
	public GameObject attachment;
	public UIAtlas iconAtlas;
	public string iconName = "";
}

/// <summary>One concrete item: a base item with its own quality and level.</summary>
public class InvGameItem
{
	public enum Quality { Broken, Cursed, Damaged, Worn, Sturdy, Polished, Improved, Crafted, Superior, Enchanted, Epic, Legendary, _LastDoNotUse }

	int mBaseItemID;
	InvBaseItem mBaseItem;
	public Quality quality = Quality.Sturdy;
	public int itemLevel = 1;

	public InvGameItem(int id, InvBaseItem bi)
	{
		mBaseItemID = id;
		mBaseItem = bi;
	}

	public int baseItemID { get { return mBaseItemID; } }

	public InvBaseItem baseItem
	{
		get { return mBaseItem ?? (mBaseItem = InvDatabase.FindByID(mBaseItemID)); }
	}

	public string name { get { return baseItem != null ? quality + " " + baseItem.name : null; } }
}

/// <summary>A list of base items; an item's 32-bit id is (databaseID &lt;&lt; 16) | id16.</summary>
public class InvDatabase : MonoBehaviour
{
	static readonly List<InvDatabase> mAll = new List<InvDatabase>();

	public int databaseID;
	public List<InvBaseItem> items = new List<InvBaseItem>();

	/// <summary>Every enabled database, in the order they were enabled.</summary>
	public static InvDatabase[] list
	{
		get { mAll.RemoveAll(db => db == null); return mAll.ToArray(); }
	}

	void OnEnable() { if (!mAll.Contains(this)) mAll.Add(this); }

	void OnDisable() { mAll.Remove(this); }

	public static InvBaseItem FindByID(int id32)
	{
		int dbID = (id32 >> 16) & 0xFFFF;
		int id16 = id32 & 0xFFFF;
		foreach (InvDatabase db in list)
		{
			if (db.databaseID != dbID) continue;
			foreach (InvBaseItem item in db.items)
				if (item != null && item.id16 == id16) return item;
		}
		return null;
	}
}

/// <summary>What a character wears: one item per slot, shown on the InvAttachmentPoints below it.</summary>
public class InvEquipment : MonoBehaviour
{
	InvGameItem[] mItems = new InvGameItem[(int)InvBaseItem.Slot._LastDoNotUse];

	/// <summary>Puts item into its own slot; gives back what was there before.</summary>
	public InvGameItem Equip(InvGameItem item)
	{
		if (item == null) return null;
		InvBaseItem bi = item.baseItem;
		if (bi == null)
		{
			Debug.LogWarning("Can't equip an item without a base item");
			return item;
		}
		return Replace(bi.slot, item);
	}

	/// <summary>
	/// Puts item (or nothing) into slot and gives back the previous item. An item made for another
	/// slot, or any item for Slot.None, is refused and handed back.
	/// </summary>
	public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item)
	{
		InvBaseItem bi = item != null ? item.baseItem : null;
		if (slot == InvBaseItem.Slot.None || slot == InvBaseItem.Slot._LastDoNotUse || (item != null && (bi == null || bi.slot != slot)))
		{
			if (item != null) Debug.LogWarning("Can't equip \"" + item.name + "\" in slot " + slot);
			return item;
		}
		InvGameItem prev = mItems[(int)slot];
		mItems[(int)slot] = item;
		foreach (InvAttachmentPoint point in GetComponentsInChildren<InvAttachmentPoint>())
			if (point.slot == slot) point.Attach(bi != null ? bi.attachment : null);
		return prev;
	}

	public InvGameItem GetItem(InvBaseItem.Slot slot)
	{
		int i = (int)slot;
		return i >= 0 && i < mItems.Length ? mItems[i] : null;
	}
}

/// <summary>A fixed number of numbered item places.</summary>
public class UIItemStorage : MonoBehaviour
{
	public int maxItemCount = 8;
	readonly Dictionary<int, InvGameItem> mItems = new Dictionary<int, InvGameItem>();

	public InvGameItem GetItem(int slot)
	{
		InvGameItem item;
		return mItems.TryGetValue(slot, out item) ? item : null;
	}

	/// <summary>Puts item at slot and gives back the previous one; outside the storage the item is handed back.</summary>
	public InvGameItem Replace(int slot, InvGameItem item)
	{
		if (slot < 0 || slot >= maxItemCount) return item;
		InvGameItem prev = GetItem(slot);
		mItems[slot] = item;
		return prev;
	}
}

/// <summary>
/// A slot widget showing observedItem. Clicking a filled slot picks its item up (one item is carried
/// at a time, shared by all slots); clicking or dropping onto a slot while carrying swaps the carried
/// item with the slot's, or keeps carrying it when the slot refuses it.
/// </summary>
public abstract class UIItemSlot : MonoBehaviour
{
	public UISprite icon;
	public UILabel label;

	static InvGameItem mDraggedItem;
	InvGameItem mItem;
	bool mShown;

	static UIItemSlot() { EngineHost.Resetting += () => mDraggedItem = null; }

	protected abstract InvGameItem observedItem { get; }

	protected abstract InvGameItem Replace(InvGameItem item);

	void OnClick()
	{
		if (mDraggedItem != null) OnDrop(null);
		else if (observedItem != null) mDraggedItem = Replace(null);
	}

	void OnDrop(GameObject go)
	{
		mDraggedItem = Replace(mDraggedItem);
	}

	void Update()
	{
		InvGameItem item = observedItem;
		if (mShown && item == mItem) return;
		mShown = true;
		mItem = item;
		InvBaseItem bi = item != null ? item.baseItem : null;
		if (label != null) label.text = item != null ? item.name : "";
		if (icon != null)
		{
			icon.enabled = bi != null;
			if (bi != null)
			{
				icon.atlas = bi.iconAtlas;
				icon.spriteName = bi.iconName;
			}
		}
	}
}
