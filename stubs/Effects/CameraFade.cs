// Stands in for the camera fade overlay script: keeps the overlay colour and fades it to a target over time (draws nothing).
using UnityEngine;

public class CameraFade : MonoBehaviour
{
	public Color currentScreenOverlayColor = new Color(0, 0, 0, 0);
	public Color targetScreenOverlayColor = new Color(0, 0, 0, 0);
	public float fadeDuration;
	Color fadeStartColor;
	float fadeElapsed;

	public void SetScreenOverlayColor(Color newScreenOverlayColor)
	{
		currentScreenOverlayColor = newScreenOverlayColor;
		targetScreenOverlayColor = newScreenOverlayColor;
		fadeDuration = 0f;
	}

	public void StartFade(Color newScreenOverlayColor, float fadeDuration)
	{
		if (fadeDuration <= 0f) {
			SetScreenOverlayColor(newScreenOverlayColor);
			return;
		}
		fadeStartColor = currentScreenOverlayColor;
		targetScreenOverlayColor = newScreenOverlayColor;
		this.fadeDuration = fadeDuration;
		fadeElapsed = 0f;
	}

	void Update()
	{
		if (fadeDuration <= 0f) return;
		fadeElapsed += Time.deltaTime;
		currentScreenOverlayColor = Color.Lerp(fadeStartColor, targetScreenOverlayColor, fadeElapsed / fadeDuration);
		if (fadeElapsed >= fadeDuration) fadeDuration = 0f;
	}
}
