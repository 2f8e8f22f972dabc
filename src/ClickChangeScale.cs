/*
 * Shrinks the object to 95% scale while NGUI reports it pressed and restores full scale on
 * release.
 */
using UnityEngine;

public class ClickChangeScale : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
    void OnPress(bool isDown)
    {
        if (isDown) gameObject.transform.localScale = new Vector3(0.95f, 0.95f, 0.95f);
        else if (!isDown) gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
    }
}
