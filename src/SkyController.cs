/*
 * Slowly lowers the sky at 0.1 world units per second once startScrollingBackground is called;
 * nothing in this class clears the flag again.
 */
using UnityEngine;

public class SkyController : MonoBehaviour
{
    bool scrollBackground;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

        if (scrollBackground)
        {
            Vector3 cameraPosition = Camera.main.WorldToViewportPoint(transform.position);
            // Viewport y 0 is the camera's bottom edge, so the movement stops once the object is
            // 1.05 screen heights below it.
            if (cameraPosition.y > -1.05f)
            {
                Vector3 pos = gameObject.transform.position;
                pos.y -= Time.deltaTime * 0.1f;

                transform.position = pos;
            }
        }



    }

    public void startScrollingBackground()
    {
        scrollBackground = true;
    }
}
