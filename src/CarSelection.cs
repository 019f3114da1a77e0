using UnityEngine;

/// <summary>
/// On the parent of the car-selection panel, which reports when it opens and closes. The car stats
/// window follows the panel, and RevertToSelectedCar shows the saved car's stats again.
/// </summary>
public class CarSelection : MonoBehaviour
{
	void OnEnableCarSelection()
	{
		if (UIManager.instance)
			UIManager.instance.carStats.gameObject.SetActive(true);
	}

	void OnDisableCarSelection()
	{
		if (UIManager.instance)
			UIManager.instance.carStats.gameObject.SetActive(false);
	}

	public void RevertToSelectedCar()
	{
		UIManager.instance.carStats.UpdateCarStats();
	}
}
