/*
 * Carries no behaviour: its only method, Awake, is empty.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Background : MonoBehaviour {

	void Awake ()
    {
        
    }

}
