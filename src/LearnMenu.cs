/*
 * Pages through a set of explanation sprites with arrow buttons, wrapping at both ends. Each page
 * change logs an analytics event and switches which text is visible for the page. The options
 * canvas is hidden while this menu is open, and the back button re-enables it before destroying
 * the menu.
 */
using UnityEngine.Analytics;
using UnityEngine.UI;
using UnityEngine;

public class LearnMenu : MonoBehaviour
{
    /// <summary>
    /// Starts at 0, matching Awake, which leaves only text1 visible.
    /// </summary>
    private int index;
    public Sprite[] pages;
    public GameObject mainPage;
    public GameObject rightArrow;
    public GameObject leftArrow;
    public Text text1;
    public Text text2;
    public Text garbageText;

    void Awake()
    {
        text2.enabled = false;
        garbageText.enabled = false;
    }

    // Use this for initialization
    void Start()
    {
        // The options menu is located by tag, so exactly one object must carry that tag.
        Canvas canvas = GameObject.FindGameObjectWithTag("OptionsMenu").GetComponent<Canvas>();
        canvas.enabled = false;
        canvas.pixelPerfect = false;
        canvas.enabled = false;
    }
    
    // Update is called once per frame
    void Update()
    {
        
    }

    public void rightArrowPressed()
    {
        SoundManager.instance.PlayScrollSound();

        // The wrap below keeps index in 0..Length-1, so this check passes on every press; e.g.
        // with 6 pages, index 5 becomes 6 and then 0.
        if (index <= pages.Length - 1)
        {
            index++;
            if (index >= pages.Length)
            {
                index = 0;
            }
            // The logged page number is the value after wrapping.
            Analytics.CustomEvent("learnMorePageView " + index.ToString());
            setPageText();
            mainPage.GetComponent<Image>().sprite = pages[index];
        }
    }

    public void leftArrowPressed()
    {
        SoundManager.instance.PlayScrollSound();

        if (index >= 0)
        {
            // Example: index 0 becomes -1 and wraps to the last page.
            index--;
            if (index < 0)
            {
                index = pages.Length - 1;
            }
            Analytics.CustomEvent("learnMorePageView " + index.ToString());
            setPageText();
            mainPage.GetComponent<Image>().sprite = pages[index];
        }
    }

    public void backButtonPressed()
    {
        SoundManager.instance.PlayBackButtonSound();
        Canvas canvas = GameObject.FindGameObjectWithTag("OptionsMenu").GetComponent<Canvas>();
        canvas.enabled = true;
		canvas.pixelPerfect = true;
        canvas.enabled = true;
        Destroy(gameObject);
    }

    /// <summary>
    /// Pages 0 and 1 each have a dedicated text. Pages 2 to 5 share garbageText, with localized
    /// text and a color per category. Any other index leaves the visibility unchanged.
    /// </summary>
    void setPageText()
    {
        switch (index)
        {
            case 0:
                text1.enabled = true;
                text2.enabled = false;
                garbageText.enabled = false;
                break;
            case 1:
                text1.enabled = false;
                text2.enabled = true;
                garbageText.enabled = false;
                break;
            case 2:
                text1.enabled = false;
                text2.enabled = false;
                garbageText.enabled = true;
                garbageText.text = LocalizationManager.instance.GetLocalizedValue("organic_text");
                garbageText.color = new Color32(250, 30, 30, 255);
                break;
            case 3:
                text1.enabled = false;
                text2.enabled = false;
                garbageText.enabled = true;
                garbageText.text = LocalizationManager.instance.GetLocalizedValue("paper_text");
                garbageText.color = new Color32(30, 80, 255, 255);
                break;
            case 4:
                text1.enabled = false;
                text2.enabled = false;
                garbageText.enabled = true;
                garbageText.text = LocalizationManager.instance.GetLocalizedValue("glass_text");
                garbageText.color = new Color32(51, 153, 0, 255);
                break;
            case 5:
                text1.enabled = false;
                text2.enabled = false;
                garbageText.enabled = true;
                garbageText.text = LocalizationManager.instance.GetLocalizedValue("plastic_text");
                garbageText.color = new Color32(255, 213, 20, 255);
                break;
        }
    }
}
