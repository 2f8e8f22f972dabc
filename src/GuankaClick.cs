/*
 * Holds a description reference; its click handler does nothing.
 */
using UnityEngine;

public class GuankaClick : MonoBehaviour
{
    public GameObject description;
    void OnClick()
    {
    }
}
