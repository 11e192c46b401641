/*
 * Base popup: both buttons play a sound and destroy the popup; subclasses override them and call
 * the base.
 */
using UnityEngine;

public class Popup : MonoBehaviour
{
    public virtual void useButtonPressed()
    {
        SoundManager.instance.PlayButtonSound();
        Destroy(this.gameObject);
    }

    public virtual void backButtonPressed()
    {
        SoundManager.instance.PlayBackButtonSound();
        Destroy(this.gameObject);
    }
}
