using UnityEngine;

/// <summary>
/// Car customisation panel. The car stats window shows while it is open, and the custom colour
/// picker opens once the colour palette is bought.
/// </summary>
public class UICarCustomization : MonoBehaviour
{
	public GameObject customColorPicker;

	void OnEnable()
	{
		if (UIManager.instance)
			UIManager.instance.carStats.gameObject.SetActive(true);
	}

	void OnDisable()
	{
		if (UIManager.instance)
			UIManager.instance.carStats.gameObject.SetActive(false);
	}

	public void ShowCustomColorPicker()
	{
		customColorPicker.SetActive(true);
	}

	public void HideCustomColorPicker()
	{
		customColorPicker.SetActive(false);
	}

	/// <summary>
	/// Custom colour button: before the palette is bought it asks to buy it, and yes goes to
	/// UIManager.PurchaseCustomColorPalette.
	/// </summary>
	void OpenCustomColorPicker()
	{
		if (PreferenceManager.customcolorPalletPurchased)
		{
			ShowCustomColorPicker();
			return;
		}
		UIManager uiManager = UIManager.instance;
		DialogManager dialogManger = uiManager.dialogManger;
		uiManager.ShowDialogPanel();
		dialogManger.headerLabel.text = "UNLOCK CUSTOM COLOR PALETTE";
		dialogManger.descriptionLabel.text = "UNLOCK CUSTOM COLOR PALETTE FOR 15000 ?";
		dialogManger.HideAllDialogContents();
		dialogManger.headerLabel.gameObject.SetActive(true);
		dialogManger.descriptionLabel.gameObject.SetActive(true);
		dialogManger.yesButton.SetActive(true);
		dialogManger.noButton.SetActive(true);
		dialogManger.objectToNotify = uiManager.gameObject;
		dialogManger.yesbuttonFunction = "PurchaseCustomColorPalette";
		dialogManger.nobuttonFunction = "HideDialogPanel";
	}
}
