/*
 * On Awake, shrinks this object's scale by 0.85 when the screen's width-to-height ratio is below
 * 0.5, for example 1080x2340.
 */
using UnityEngine;

public class GameObjectResizer : MonoBehaviour
{
    protected float scaleRatio = 1f;

    public void setSpriteSize() {
        float ratio = ((float)Screen.width / Screen.height);
        if (ratio < 0.5f)
        {
            scaleRatio = 0.85f;
            var scale = this.transform.localScale * scaleRatio;
            this.transform.localScale = scale;
        }
    }

    void Awake()
    {
        setSpriteSize();
    }
}
