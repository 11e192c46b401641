/*
 * Handles a popup's buttons: back only closes it, while open triggers the gift action on the
 * Background object's ScreenSetup and then closes.
 */
using UnityEngine;

public class CoinPopup : MonoBehaviour {

    public void backButtonPressed()
    {
        Destroy(this.gameObject);
    }

    public void openButtonPressed()
    {
        ScreenSetup mainScreen = GameObject.Find("Background").GetComponent<ScreenSetup>();
        mainScreen.giftButtonPressed();
        Destroy(this.gameObject);
    }
}
