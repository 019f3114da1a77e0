/*
 * Name entry that fills in PreferenceManager.playerName, and on save stores the text, using GUEST
 * when empty, marks the name as set once and closes itself.
 */
using UnityEngine;

public class UIPlayerNameInput : MonoBehaviour
{
    public UIPlayerNameInput()
    {
    }

    private void Start()
    {
        this.uiInput.value = PreferenceManager.playerName;
    }

    public void SavePlayerName()
    {
        if (string.IsNullOrEmpty(this.uiInput.value))
        {
            this.uiInput.value = "GUEST";
        }
        
        PreferenceManager.playerName = this.uiInput.value;
        PlayerPrefs.SetInt("PlayerNameSetOnce", 1);
        base.gameObject.SetActive(false);
    }

	public UIInput uiInput;
}
