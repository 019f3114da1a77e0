/*
 * Plays an unlock animation for one item. Awake shows the lock and hides the item. UnlockItem
 * starts a coroutine that waits one second, plays a sound and swaps the lock sprite, then one
 * second later scales the lock up and fades it out. After 0.2 seconds it plays the sound again and
 * shows the item at 80 by 80.
 */
using System.Collections;
using UnityEngine;

public class ItemUnlockPlayer : MonoBehaviour 
{
    public UISprite unlockedItem;
    public UISprite lockIcon;
    

    public AudioClip unlockAudioClip;

    private void Awake()
    {
        unlockedItem.gameObject.SetActive(false);
        lockIcon.gameObject.SetActive(true);
    }

    private void Start()
    {
        NGUITools.PlaySound(unlockAudioClip, 2f);
    }

    public void UnlockItem()
    {
        // Started by name, so StopCoroutine("InitAnim") can cancel it part way.
        StartCoroutine("InitAnim");
    }
    
    IEnumerator InitAnim()
    {
        yield return new WaitForSeconds(1f);
       
        NGUITools.PlaySound(unlockAudioClip, 2f);
        lockIcon.spriteName = "UnlockIcon";

        yield return new WaitForSeconds(1f);

        TweenScale.Begin(lockIcon.gameObject, 0.5f, new Vector3(2f, 2f, 2f));
        TweenAlpha.Begin(lockIcon.gameObject, 0.2f, 0);

        yield return new WaitForSeconds(0.2f);

        NGUITools.PlaySound(unlockAudioClip, 2f);

        unlockedItem.gameObject.SetActive(true);
        lockIcon.gameObject.SetActive(false);

        unlockedItem.width = 80;
        unlockedItem.height = 80;
    }
}
