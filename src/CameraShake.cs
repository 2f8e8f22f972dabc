/*
 * Shakes this object's rotation for one second with DOTween and resets its local rotation to
 * identity when the tween ends; an on-screen button triggers the shake.
 */
using UnityEngine;
using DG.Tweening;

public class CameraShake : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {
    }

    public void Shake()
    {
        Tweener t = transform.DOShakeRotation(1.0f, 15.0f, 10, 90f);
        t.OnComplete(() =>
        {
            transform.localRotation = Quaternion.identity;
        });
    }
    void OnGUI()
    {
        if (GUI.Button(new Rect(100f, 100f, 50f, 50f), "shake"))
        {
            Shake();
        }
    }
}
