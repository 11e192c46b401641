/*
 * A rating popup that binds its canvas to the ParticleCamera. Use opens a store page before the
 * base closes the popup; back only closes it.
 */
using UnityEngine.UI;
using UnityEngine;

public class RatePopup : Popup
{
    // Use this for initialization
    void Start()
    {
        GameObject GUICamera = GameObject.Find("ParticleCamera");
        Camera cam = GUICamera.GetComponent<Camera>();
        GetComponent<Canvas>().worldCamera = cam;
    }

    public override void useButtonPressed()
    {
		// Opens the store listing before the base plays its sound and destroys the popup.
		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.example.samplegame");
        base.useButtonPressed();
    }

    public override void backButtonPressed()
    {
        base.backButtonPressed();
    }
}
