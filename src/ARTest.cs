/*
 * Asks for webcam permission at start and, if granted, streams the first camera into the assigned
 * NGUI texture, stopping it when the object is destroyed.
 */
using UnityEngine;
using System.Collections;



public class ARTest : MonoBehaviour {

    string deviceName;
    WebCamTexture tex;
    public UITexture uitex;
    void Start()
    {
        StartCoroutine(Test());
    }

    IEnumerator Test() {
        // Yielding here waits until the user answers the permission prompt.
        yield return Application.RequestUserAuthorization(UserAuthorization.WebCam);

        if (Application.HasUserAuthorization(UserAuthorization.WebCam))
        {
            WebCamDevice[] devices = WebCamTexture.devices;
            if (devices.Length == 0)
                yield break;
            deviceName = devices[0].name;
            tex = new WebCamTexture(deviceName, Screen.width/2, Screen.height/2, 24);
            uitex.mainTexture = tex;
            tex.Play();
        }
    }

    void OnDestroy() {
        if (tex != null)
        {
            tex.Stop();
        }
    }
}
