/*
 * Holds the part, ID, price and value a purchase button carries.
 */
using UnityEngine;

public class BuyButton : MonoBehaviour
{
	[HideInInspector]
	public ECarParts partName;
	[HideInInspector]
	public int partID;
	[HideInInspector]
	public int itemPrice;
	[HideInInspector]
	public string partValue;
}
