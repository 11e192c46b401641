/*
 * Runs an about screen shown over the options menu. On start it hides the canvas tagged
 * OptionsMenu and fills in the app title with the version and a localized contact line. The back
 * button shows that canvas again and destroys this screen, and the email button opens a mail link
 * with an empty subject and body.
 */
using UnityEngine;
using UnityEngine.UI;

public class AboutMenu : MonoBehaviour {


    public Text appTitle;
    public Text contactText;

    void Start(){

        Canvas canvas = GameObject.FindGameObjectWithTag("OptionsMenu").GetComponent<Canvas>();

        canvas.enabled = false;
        canvas.pixelPerfect = false;
        canvas.enabled = false;

        appTitle.text = "Dumpster Panic " + Application.version;
        // Needs LocalizationManager.instance to exist with its text loaded; an unknown key gives
        // the placeholder string instead of contact text.
        contactText.text = LocalizationManager.instance.GetLocalizedValue("contact");
    }
    // Update is called once per frame
    void Update() {


    }

    public void onBackButtonPressed() {
        SoundManager.instance.PlayBackButtonSound();
        Canvas canvas = GameObject.FindGameObjectWithTag("OptionsMenu").GetComponent<Canvas>();
        canvas.enabled = true;
        canvas.pixelPerfect = true;
        canvas.enabled = true;
        Destroy (this.gameObject);

    }

    public void onEmailPressed() {
        SendEmail ();
    }

    void SendEmail() {
        string email = "hello@studio.example";
        string subject = MyEscapeURL("");
        string body = MyEscapeURL("");
        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
        
    }

    string MyEscapeURL (string url) {
        return WWW.EscapeURL(url).Replace("+","%20");
    }
}
