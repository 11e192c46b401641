/*
 * Shows a combo message bubble. Awake stores the object's position in camera-local space and loads
 * seven localized texts. Each ShowComboText call then plays a sound unless muted, and picks a
 * random text, colour and bubble sprite. It also picks a small random tilt and a grid-snapped
 * offset from the stored position. HideComboText only deactivates the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class EcoTextScript : MonoBehaviour {

	private string[] textArray;
	public Sprite[] splashBubble;

	/// <summary>
	/// The third colour is orange: full red, 0.7 green, no blue.
	/// </summary>
	private Color[] textColor = { Color.red, Color.green, new Color(1f, 0.7f, 0f) };

	private Vector3 worldPosition;

	public AudioSource showSFX;

	 bool isMuted;
	private void Awake()
    {
        isMuted = PlayerPrefs.GetInt("soundPreference") == 0 ? false : true;
		// Stored once, so every later offset starts from the same base point and does not drift.
		worldPosition = Camera.main.transform.InverseTransformPoint (transform.position);


		textArray = new string[] {
			LocalizationManager.instance.GetLocalizedValue ("congrat_1_text"),
			LocalizationManager.instance.GetLocalizedValue ("congrat_2_text"),
			LocalizationManager.instance.GetLocalizedValue ("congrat_3_text"),
			LocalizationManager.instance.GetLocalizedValue ("congrat_4_text"),
			LocalizationManager.instance.GetLocalizedValue ("congrat_5_text"),
			LocalizationManager.instance.GetLocalizedValue ("congrat_6_text"),
			LocalizationManager.instance.GetLocalizedValue ("congrat_7_text")
			};
	}


    // Use this for initialization
    void Start () {
		

	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void ShowComboText ()
    {
        if(!SoundManager.instance.isMuted) {
            showSFX.Play();
        }

		    // Integer Random.Range leaves out its upper bound, so every array index can be picked
		    // here and below.
		    int i = Random.Range (0, textArray.Length);
		    Text txt = this.gameObject.GetComponentInChildren<Text>();
		    txt.text = textArray[i];
		
		    int colorIndex = Random.Range (0, textColor.Length);
		    txt.color = textColor [colorIndex];

		    int splashBubbleIndex = Random.Range (0, splashBubble.Length);

          
          this.gameObject.GetComponent<Image>().sprite = splashBubble[splashBubbleIndex];
          
    
		    comboTextRotation ();
		    comboTextPosition ();
	}

	public void HideComboText ()
    {

		this.gameObject.SetActive (false);
    }


    void comboTextRotation ()
    {

        transform.rotation = Quaternion.identity;
		// The tilt runs from -12 to 11 degrees. The rotation is reset first so tilts do not add
		// up.
		int zAngle = Random.Range (-12, 12);

	
		transform.Rotate (Vector3.forward * zAngle);

	}

	void comboTextPosition ()
    {

		Vector3 localPos = worldPosition;
		int cellSize = 15;
		int randomX = Random.Range (-100, 100);
		int randomY = Random.Range (0, -70);

		// Snaps the offset to 15-unit steps. For example, randomX 47 gives 47/15 = 3, so x moves
		// by 45. The y offset is snapped the same way.
		int flooredGridX = Mathf.FloorToInt (randomX / cellSize);
		int gridX = flooredGridX * cellSize;

		int flooredGridY = Mathf.FloorToInt (randomY / cellSize);
		int gridY = flooredGridY * cellSize;

		localPos.x += gridX;
		localPos.y += gridY;

		transform.position = localPos;

	}

}
