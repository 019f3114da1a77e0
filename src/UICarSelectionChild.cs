/*
 * Reports this object's enabling and disabling to its parent through messages the parent may
 * ignore.
 */
using UnityEngine;

public class UICarSelectionChild : MonoBehaviour
{
    void OnEnable()
    {
        transform.parent.SendMessage("OnEnableCarSelection",SendMessageOptions.DontRequireReceiver);
    }

    void OnDisable()
    {
        transform.parent.SendMessage("OnDisableCarSelection",SendMessageOptions.DontRequireReceiver);
    }
}
