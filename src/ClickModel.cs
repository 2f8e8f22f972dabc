/*
 * On click, asks the parent's UIEnable to enable the entry matching this object's name.
 */
using UnityEngine;

public class ClickModel : MonoBehaviour
{
    void OnClick()
    {
        transform.parent.GetComponent<UIEnable>().SetUIEnable(transform.name);
    }
}
