/*
 * Hides the no-ads button once PlayerPrefs key "IAPAds" reads 1; the class has no Unity callbacks,
 * so this happens only when setNoAdsButton is invoked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GOOptionsPanel : MonoBehaviour
{
	public Button adsButton;

	public void setNoAdsButton()
	{
		Color dark = new Color (0.3f, 0.3f, 0.3f);
		int alreadyBought = PlayerPrefs.GetInt ("IAPAds");
		if (alreadyBought == 1) {
			adsButton.gameObject.SetActive (false);
		}
	}
}
