/*
 * Menu handlers that record the chosen multiplayer game mode in GlobalManager and then open the
 * matching next screen through UIManager.
 */
using UnityEngine;

public class UIMultiPlayer : MonoBehaviour
{
    public UIMultiPlayer()
    {
    }

    private void LoadLocalMultiPlayer()
    {
        GlobalManager.instance.SetGameMode(EGameMode.LocalMultiPlayer);
        UIManager.instance.LoadCarSelection();
    }

    private void LoadOnlineMultiPlayer()
    {
        GlobalManager.instance.SetGameMode(EGameMode.OnlineMultiplayer);
        UIManager.instance.LoadOnlineMultiPlayerPanel();
    }
}
