/*
 * While enabled, takes the confirm key away from the current view. The view's PSNavgate is
 * switched off on enable and back on on disable, and OK or Space passes the visible one of the
 * first two children to the view's breakthrough.LRClick.
 */
using UnityEngine;

/// <summary>
/// 剧情导航选择操作
/// </summary>
public class JQNav : MonoBehaviour
{
    void Start()
    {

    }

    //屏蔽策划相同按键绑定造成的冲突
    public void OnEnable()
    {
        GameObject current = ViewManager.Ins.GetCurrentView();
        current.GetComponent<PSNavgate>().enabled = false;
    }

    //开启策划相同按键绑定造成的冲突
    public void OnDisable()
    {
        GameObject current = ViewManager.Ins.GetCurrentView();
        current.GetComponent<PSNavgate>().enabled = true;
    }

    void Update()
    {
        if (CPInput.GetButtonDown(MJKeyCode.OK) || CPInput.GetButtonDown(KeyCode.Space))
        {
            GameObject current = ViewManager.Ins.GetCurrentView();
            // The first child is sent if it is active; otherwise the second is sent, whatever its
            // own state.
            bool firstActive = transform.GetChild(0).gameObject.activeSelf;
            GameObject go = firstActive ? transform.GetChild(0).gameObject : transform.GetChild(1).gameObject;
            current.GetComponent<breakthrough>().LRClick(go);
        }
    }
}
