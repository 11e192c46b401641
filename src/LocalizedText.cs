/*
 * On start, sets the Text component on the same object to the localized string for the configured
 * key.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizedText : MonoBehaviour {
    public string key;
    // Use this for initialization
    void Start () {
        Text text = GetComponent<Text>();
        text.text = LocalizationManager.instance.GetLocalizedValue(key);
    }
}
