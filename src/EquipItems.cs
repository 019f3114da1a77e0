using UnityEngine;

/// <summary>
/// Simple script that will take the existing inventory (that it's attached to) and give some items to it
/// upon the script's startup. Make sure to note that this script destroys itself after it's run once.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
	/// <summary>
	/// You may specify a list of item IDs to equip right away.
	/// </summary>

	public int[] itemIDs;

	/// <summary>
	/// Runs once. It equips every listed ID, logs a warning for unknown ones, and then removes this
	/// component whether or not anything was equipped.
	/// </summary>
	void Start () 
	{
		if (itemIDs != null && itemIDs.Length > 0)
		{
			InvEquipment eq = GetComponent<InvEquipment>();
			// If no InvEquipment is present, one is added so the items have a place to go.
			if (eq == null) eq = gameObject.AddComponent<InvEquipment>();

			int maxQuality = (int)InvGameItem.Quality._LastDoNotUse;

			for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
			{
				int id32 = itemIDs[i];
				InvBaseItem baseItem = InvDatabase.FindByID(id32);

				if (baseItem != null)
				{
					InvGameItem item = new InvGameItem(id32, baseItem);
					// The int overload of Random.Range excludes the upper bound, so quality is 0
					// to 11.
					item.quality = (InvGameItem.Quality)Random.Range(0, maxQuality);
					item.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);
					eq.Equip(item);
				}
				else Debug.LogWarning("Can't resolve the item ID of " + id32);
			}
		}
		Destroy(this);
	}
}
