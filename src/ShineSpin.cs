using UnityEngine;

public class ShineSpin : MonoBehaviour
{

    // Update is called once per frame
    void Update()
    {
        transform.Rotate(new Vector3(0, 0, -10) * Time.deltaTime * 10);
    }
}
