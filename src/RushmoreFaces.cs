/*
 * While enabled, every two seconds each of the four president sprites has an even chance of
 * switching to a random face from its own sprite array. The timer runs only after IsChangeEnabled
 * is set to true, and it restarts from two seconds after each round.
 */
using UnityEngine;

public class RushmoreFaces : MonoBehaviour
{

    public enum President {kWashington, kTeddy, kJefferson, kLincoln };
    public Sprite[] lincolnFaces;

    public Sprite[] washingtonFaces;

    public Sprite[] jeffersonFaces;

    public Sprite[] teddyFaces;

    public GameObject washington;

    public GameObject teddy;

    public GameObject jefferson;

    public GameObject lincoln;

    private float changeTime;
    private bool isChangeEnabled;
    private float initialTime = 2f;
    // Use this for initialization
    void Awake()
    {
        changeTime = initialTime;
    }

    // Update is called once per frame
    void Update()
    {
        if (isChangeEnabled)
        {
            changeTime -= Time.deltaTime;
            if (changeTime < 0.0f)
            {
                changePresidentFace();
                changeTime = initialTime;
            }
        }
    }

    int getPresident()
    {
        // Returns 0 to 3, one value for each member of President.
        return Random.Range(0, 4);

    }

    Sprite getRandomFaceFromArray(Sprite[] faces)
    {
        // Each array needs at least one sprite, because an empty one makes the index out of range.
        int faceNumber = Random.Range(0, faces.Length);
        return faces[faceNumber];
    }

    void changePresidentSpriteFace(GameObject president, Sprite face)
    {
        president.GetComponent<SpriteRenderer>().sprite = face;

    }


    public void changePresidentFace()
    {
        binaryChangeFace(washington, getRandomFaceFromArray(washingtonFaces));
        binaryChangeFace(teddy, getRandomFaceFromArray(teddyFaces));
        binaryChangeFace(jefferson, getRandomFaceFromArray(jeffersonFaces));
        binaryChangeFace(lincoln, getRandomFaceFromArray(lincolnFaces));
    }

    public void binaryChangeFace(GameObject president, Sprite face)
    {
        // Range(0, 2) with ints yields 0 or 1, so a face changes half the time.
        int changeFace = Random.Range(0, 2);
        if (changeFace == 1)
        {
            changePresidentSpriteFace(president, face);
        }

    }

    public bool IsChangeEnabled
    {
        set
        {
            isChangeEnabled = value;
        }
    }

}
