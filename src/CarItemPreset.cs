/*
 * Holds a shop item tile's widgets and its lock, unlock and purchased colors, plus the part type,
 * ID and value that code assigns. Awake caches the tile's UIButtonMessage.
 */
using UnityEngine;

public class CarItemPreset : MonoBehaviour
{
	public UILabel itemName;
	public UILabel price;
	public UISprite itemSprite;
	public UISprite selectedprite;
	public UISprite priceBGSprite;
	public GameObject lockIcon;
	public Color32 lockedState;
	public Color32 unlockedState;
	public Color32 purchasedState;
	public TweenScale tweenScale;
	public UISprite selectedStateSprite;

	[HideInInspector]
	public UIButtonMessage uiButtonMessage;
	[HideInInspector]
	public ECarParts partName;
    [HideInInspector]
    public int partID;
    [HideInInspector]
	public string partValue;

    void Awake()
    {
		uiButtonMessage = gameObject.GetComponent<UIButtonMessage>();
	}
}
