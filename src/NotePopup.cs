/*
 * A popup that binds its canvas to the GUI camera on start and destroys itself when its button is
 * pressed.
 */
using UnityEngine.UI;
using UnityEngine;

public class NotePopup : Popup
{
    // Use this for initialization
    void Start()
    {
        GameObject GUICamera = GameObject.Find("GuiCamera");
        Camera cam = GUICamera.GetComponent<Camera>();
        GetComponent<Canvas>().worldCamera = cam;
    }

    public void onButtonPressed()
    {
        Destroy(this.gameObject);
    }
}
