/*
 * Drives the main menu hint. Each public method plays one hand or dumpster animation state by name
 * and sets the hint text to the matching localized string, so those state names must exist in the
 * Animator and the keys in the localization file.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuHandController : MonoBehaviour
{
    public Animator anim;
    public Text mainMenuText;


    // Use this for initialization
    void Start()
    {

    }

    public void startSwipeAnimation()
    {
        anim.Play("MainMenuHandSwipe");
        mainMenuText.text = LocalizationManager.instance.GetLocalizedValue("main_menu_left");
    }

    public void startTapAnimation()
    {
        anim.Play("MainMenuHandTap");
        mainMenuText.text = LocalizationManager.instance.GetLocalizedValue("main_menu_right");
    }

    public void startDumpsterSwipeAnimation()
    {
        anim.Play("MainMenuDumpsterSwipe");
        mainMenuText.text = LocalizationManager.instance.GetLocalizedValue("main_menu_swipe");
    }
}
