/*
 * Spawns a cloud every eight seconds from an endless coroutine started in Start. Each cloud is one
 * of two prefabs, picked at random, placed at x 5, z 1 and a random height.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CloudEmitter : MonoBehaviour {
    public GameObject cloud1;
    public GameObject cloud2;
    

	// Use this for initialization
	void Start () {
        StartCoroutine(CreateCloud());
	}
	
	// Update is called once per frame
	void Update () {
	}

    IEnumerator CreateCloud() {
        while (true)
        {
            GameObject cloud = cloud1;
            // Integer Random.Range leaves out its upper bound, so this gives 0 or 1, matching the
            // two switch cases.
            int cloudImage = Random.Range(0,2);

            switch (cloudImage) {
                case 0: 
                    cloud = cloud1;
                    break;
                case 1:
                    cloud = cloud2;
                    break;
            }
            // The height falls between 3.5 and 6.
            float yPosition = Random.Range(6f, 3.5f);
            Vector3 position = new Vector3( 5f, yPosition , 1f);
            cloud = Instantiate(cloud, position, Quaternion.identity);
            // Pauses the loop for eight seconds before it spawns the next cloud.
            yield return new WaitForSeconds(8);
        }
    }
}
