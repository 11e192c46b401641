/*
 * Captures the screen to screenshot.png whenever Space is pressed, first deleting any earlier file
 * of that name in the persistent data path.
 */
using UnityEngine;

public class Screenshots : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	    if (Input.GetKeyDown(KeyCode.Space))
        {
            takeScreenShot();
        }
	}

    public void takeScreenShot()
    {
        string screenshotName = "screenshot.png";
        string fullpath = Application.persistentDataPath + "/" + screenshotName;
        if (System.IO.File.Exists(fullpath))
        {
            System.IO.File.Delete(fullpath);
        }
        ScreenCapture.CaptureScreenshot(screenshotName);
    }
}
