/*
 * Behaviour with empty Start and Update methods.
 */
using UnityEngine;

public class TestScripts : MonoBehaviour {

    void Start () {
        
	}

    void Update()
    {

    }
}
