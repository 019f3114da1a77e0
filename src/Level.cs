/*
 * Level select button that toggles between its normal and selected colours on each press; a locked
 * level ignores presses.
 */
using UnityEngine;

public class Level : MonoBehaviour 
{
    #region Public Variables
    public Color32 normal;
    public Color32 selected;
    public UILabel levelNumber;
    public UILabel cashLabel;
    public UILabel respectLabel;
    public UISprite lockIcon;

    [HideInInspector]
    public bool isLevelLocked;
    public UISprite raceType;

    #endregion

    #region Private Variables
    UISprite sprite;
    #endregion

    #region Hide In Inspector Variables
    [HideInInspector]
    public bool selectedLevel = false;
    [HideInInspector]
    public int levelName;
    #endregion

    #region MonFunctions


    void Awake()
    {
        selectedLevel = false;
        // The colour is set on the UISprite on this same GameObject, so the button needs one
        // there.
        sprite = GetComponent<UISprite>();
        sprite.color = normal;

    }

    #endregion

    #region Utility Functions

    public void ButtonSelected()
    {
        // A locked level keeps its colour and selection state unchanged.
        if (isLevelLocked)
            return;

        if (!selectedLevel)
        {
            sprite.color = selected;
            selectedLevel = true;
        }
        else
        {
            sprite.color = normal;
            selectedLevel = false;
        }
    }
    #endregion
}
