/*
 * Turns a horizontal swipe that starts near the bottom of the screen into a call to
 * switchCansButtonPressed on mainScreen. A swipe to the right passes 1 and a swipe to the left
 * passes 0, the latter only outside the tutorial. Update checks touch input every frame, and
 * MouseDetection holds the same rules for a mouse button. The start point and pressed state are
 * kept between frames in startPos and mouseDown.
 */
using UnityEngine;

public class TrashCanSwiper : GameObjectResizer
{
    private bool mouseDown;
    private Vector2 startPos;
    public ScreenSetup mainScreen;
    /// <summary>
    /// The distance in pixels along x that a swipe must exceed; it is set in the inspector and
    /// defaults to 35.
    /// </summary>
    public float minSwipeDistX = 35.0f;
    private float screenOffset;

    // Use this for initialization
    void Start()
    {
        // Only touches that start in the lowest 15.1% of the screen count. On a screen 1920 pixels
        // tall that means a start y of up to 289.92.
        screenOffset = Screen.height * 0.151f;

    }

    // Update is called once per frame
    void Update()
    {
        SwipeDetection();
    }

    private void SwipeDetection()
    {
        if (Input.touchCount > 0)
        {
            Touch t = Input.touches[0];

            switch (t.phase)
            {
                case TouchPhase.Began:
                    mouseDown = true;
                    startPos = t.position;
                    break;
                case TouchPhase.Ended:
                    // Only a touch with fingerId 0 whose start was recorded is handled. Its end
                    // position is read from Input.mousePosition, while the start came from the
                    // touch itself.
                    if (Input.GetTouch(0).fingerId == 0 && mouseDown)
                    {
                        mouseDown = false;
                        float mouseMagnitudeY = (new Vector3(0, Input.mousePosition.y, 0) - new Vector3(0, startPos.y, 0)).magnitude;
                        float mouseMagnitudeX = (new Vector3(Input.mousePosition.x, 0, 0) - new Vector3(startPos.x, 0, 0)).magnitude;

                        //First we check in which offset screen touch was started
                        if (startPos.y > screenOffset)
                            return; //touch start is out of offset and won't recognize the swipe

                        // Example: a start x of 100 and an end x of 160 give 60, which is past the
                        // default of 35; Sign returns +1, so 1 is passed.
                        if (mouseMagnitudeX > minSwipeDistX)
                        {
                            float mouseDirectionX = Mathf.Sign(Input.mousePosition.x - startPos.x);

                            if (mouseDirectionX > 0)
                            {
                                mainScreen.switchCansButtonPressed(1);
                            }
                            else if (mouseDirectionX < 0 && !GameManagerSingleton.instance.isTuto)
                            {
                                mainScreen.switchCansButtonPressed(0);
                            }
                        }
                    }
                    break;

            }
        }
    }

    private void MouseDetection()
    {
        if (Input.GetMouseButtonDown(0))
        {
            mouseDown = true;
            startPos = Input.mousePosition;
        }

        if (Input.GetMouseButtonUp(0) && mouseDown)
        {
            mouseDown = false;
            float mouseMagnitudeY = (new Vector3(0, Input.mousePosition.y, 0) - new Vector3(0, startPos.y, 0)).magnitude;
            float mouseMagnitudeX = (new Vector3(Input.mousePosition.x, 0, 0) - new Vector3(startPos.x, 0, 0)).magnitude;

            //First we check in which offset screen touch was started
            if (startPos.y > screenOffset)
                return; //touch start is out of offset and won't recognize the swipe

            if (mouseMagnitudeX > minSwipeDistX)
            {
                float mouseDirectionX = Mathf.Sign(Input.mousePosition.x - startPos.x);

                if (mouseDirectionX > 0)
                {
                    mainScreen.switchCansButtonPressed(1);
                }
                else if (mouseDirectionX < 0 && !GameManagerSingleton.instance.isTuto)
                {
                    mainScreen.switchCansButtonPressed(0);
                }
            }
        }
    }
}
