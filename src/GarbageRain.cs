/*
 * Rains garbage from above the screen. Start turns off the play colliders and the dino's collider,
 * adds a ground collider, and drops one piece; Update then drops another every 0.1 seconds until
 * the count runs out.
 */
using UnityEngine;

public class GarbageRain : MonoBehaviour
{
    public GameObject boxCollider;
    public GameObject floorCollider;
    public GameObject groundCollider;
    float timeInSecs;
    private int totalGarbage = 100;
    private float time = 0.1f;
    
    // Use this for initialization
    void Awake()
    {
    }

    void Start()
    {
        boxCollider.SetActive(false);
        floorCollider.SetActive(false);
        GameObject.Find("Dino").GetComponent<BoxCollider2D>().enabled = false;
        Instantiate(groundCollider, new Vector3(0f, -5.5f, 0), Quaternion.identity);
        timeInSecs = time;
        calculateTotalGarbage();
        generateGarbageRain();
    }

    // Update is called once per frame
    void Update()
    {
        if (totalGarbage > 0)
        {
            timeInSecs -= Time.deltaTime;
            if (timeInSecs < 0.0f)
            {
                generateGarbageRain();
                totalGarbage--;
                timeInSecs = time;
            }
        }
    }

    void generateGarbageRain()
    {

          // Each piece starts at a random x between -2.5 and 2.5, at height 6.
          float randomX = Random.Range(-2.5f, 2.5f);
          Vector3 rainPosition = new Vector3(randomX, 6.0f, 0f);

        GameManagerSingleton.instance.createGarbageForRainAtposition(rainPosition);
    }
    void calculateTotalGarbage()
    {
        // Integer division takes one piece off the base 100 for every five points. A score of 137
        // removes 27, leaving 73; from 500 points up the count is zero or less and Update drops
        // nothing more.
        int garbage = GameManagerSingleton.instance.score / 5;
        totalGarbage = totalGarbage - garbage;
    }
}
