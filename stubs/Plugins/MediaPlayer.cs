// Stand-in for the video player plug-in (MediaPlayerCtrl, MediaPlayerFullScreenCtrl): a video
// "plays" from the component's Start, as told by the engine clock.
using System;
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
    private bool started;
    private float startTime;

    // Prints "video: NAME playing".
    void Start()
    {
        started = true;
        startTime = Time.time;
        Console.WriteLine("video: " + gameObject.name + " playing");
    }

    // Milliseconds played since Start (0 before it).
    public int GetSeekPosition()
    {
        if (!started)
            return 0;
        return (int)((Time.time - startTime) * 1000f);
    }
}

public class MediaPlayerFullScreenCtrl : MonoBehaviour
{
    // Prints "video: NAME playing".
    void Start()
    {
        Console.WriteLine("video: " + gameObject.name + " playing");
    }
}
