/*
 * Stretches this object's sprite on Start so it fills the main orthographic camera's view, scaling
 * width and height independently.
 */
using UnityEngine;

public class SpriteBackgroundScaler : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        setBackgroundSize();
    }

    void setBackgroundSize() {
        UnityEngine.SpriteRenderer sprite = GetComponent<UnityEngine.SpriteRenderer>();
        if (sprite == null)
        {
            return;
        }

        transform.localScale = new Vector3(1, 1, 1); 

        float width = sprite.sprite.bounds.size.x;
        float height = sprite.sprite.bounds.size.y;

        float worldScreenHeight = Camera.main.orthographicSize * 2.0f;
        // Example: orthographicSize 5 and a 1080x1920 screen give a view 10 units high and 10 /
        // 1920 * 1080 = 5.625 wide; a 2.25 by 4 sprite then gets scale (2.5, 2.5).
        float worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;

        // prepare localscalingfactor
        Vector3 localScale = new Vector3(worldScreenWidth / width, worldScreenHeight / height, 1);

        transform.localScale = localScale;
    }
}
