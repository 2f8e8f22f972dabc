/*
 * Shows a reward box. Init sets every button to close it, sets the money labels to zero, hides the
 * item slots and disables navigation on the current view. Closing the box, by a button or by the
 * OK or Space key, turns that navigation back on and hides the box.
 */
using UnityEngine;

public class BoxItemGet : MonoBehaviour
{

    public UILabel[] money;
    public GameObject[] btns;
    public GameObject[] items;
    public void Init()
    {
        for (int i = 0; i < btns.Length; i++)
        {
            UIEventListener.Get(btns[i]).onClick = CloseBox;
        }
        for (int i = 0; i < money.Length; i++)
        {
            money[i].text = "0";
        }
        for (int i = 0; i < items.Length; i++)
        {
            items[i].SetActive(false);
        }
        ViewManager.Ins.GetCurrentView().GetComponent<PSNavgate>().enabled = false;

    }

    private void CloseBox(GameObject go)
    {
        ViewManager.Ins.GetCurrentView().GetComponent<PSNavgate>().enabled = true;
        gameObject.SetActive(false);

    }

    void Update()
    {
        if (CPInput.GetButtonDown(MJKeyCode.OK) || CPInput.GetButtonDown(KeyCode.Space))
        {
            CloseBox(null);
        }
    }
}
