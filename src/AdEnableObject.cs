/*
 * Deactivates its object at start when AdManager.IsAd is false.
 */
using UnityEngine;

public class AdEnableObject : MonoBehaviour {
	
	void Start () {
        if(!AdManager.IsAd)
            gameObject.SetActive(false);
	}
}
