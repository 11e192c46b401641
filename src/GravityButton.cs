/*
 * Caches the screen's top-right corner in world units, a width offset of 1.5 times its own rect
 * width, and its Rigidbody2D. On every physics step it then records the device's sideways tilt
 * with the sign flipped.
 */
using UnityEngine;

public class GravityButton : MonoBehaviour
{
    private Vector3 stageDimensions;
    RectTransform rectTransform;
    private float widthOffset;
    private float acceleration;
    Rigidbody2D rigidBody;
    float force = 9.8f;

    // Use this for initialization
    void Start()
    {

        stageDimensions = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
        rectTransform = (RectTransform)gameObject.transform;
        widthOffset = rectTransform.rect.width * 1.5f;
        rigidBody = gameObject.GetComponent<Rigidbody2D>();


    }

    // Update is called once per frame
    void Update()
    {
        
        
    }

    void FixedUpdate()
    {
       acceleration = Input.acceleration.x * -1;

    }

    void OnCollisionStay(Collision collisionInfo)
    {

    }


    void SetGravity(Vector3 g)
    {

        // Multiplying by mass makes the resulting acceleration equal g whatever the body's mass.
        rigidBody.AddForce(rigidBody.mass * g);
    }

}
