using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Simple script that replaces the item equipped in the equipment with a new one when this button gets clicked.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick ()
	{
		if (equipment == null) return;

		// Only the first database is used. The random list index also becomes the item ID, so the
		// ID equals the position in that list.
		List<InvBaseItem> items = InvDatabase.list[0].items;
		if (items.Count == 0) return;

		int maxQuality = (int)InvGameItem.Quality._LastDoNotUse;

		// The upper bound is excluded, so the index always falls within items.
		int randIndex = Random.Range(0, items.Count);
		InvBaseItem bi = items[randIndex];
		InvGameItem item = new InvGameItem(randIndex, bi);
		item.quality = (InvGameItem.Quality)Random.Range(0, maxQuality);
		item.itemLevel = NGUITools.RandomRange(bi.minItemLevel, bi.maxItemLevel);
		equipment.Equip(item);
	}
}
