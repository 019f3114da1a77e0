// Stands in for the lens-flare batch renderer: remembers the camera it draws for (draws nothing).
using UnityEngine;

public class ProFlareBatch : MonoBehaviour
{
	public Camera GameCamera;

	public void SwitchCamera(Camera newCamera)
	{
		GameCamera = newCamera;
	}
}
