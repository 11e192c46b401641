using UnityEngine;

public class RushmoreFace : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        setBackgroundSize();
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void setBackgroundSize()
    {
        SpriteRenderer sprite = GetComponent<SpriteRenderer>();
        if (sprite == null)
            return;

        //Reset the size
        transform.localScale = new Vector3(1f, 1f, 1f);

        float widthSprite = sprite.sprite.bounds.size.x;
        float heightSprite = sprite.sprite.bounds.size.y;

        //World Height
        float worldHeight = Camera.main.orthographicSize * 2.0f;

        //World Width
        float worldWidth = worldHeight / Screen.height * Screen.width;

        //Size for sprite
        Vector3 newSize = new Vector3(worldWidth / widthSprite, worldHeight / heightSprite, 1);

        //Set new size
        transform.localScale = newSize;

    }

}
