/*
 * Keeps one child of root shown as the current menu and hides it when the player's head turns
 * away. Start keeps the screen awake, finds the head transform and starts Umeng Analytics.
 * SetUIEnable picks the menu, and Update checks every frame how far the view has turned from it.
 */
using UnityEngine;

public class UIEnable : MonoBehaviour {
    public Transform root;
    private Transform player;
    private Transform currentUI;

    // Use this for initialization
    void Start()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        player = GameObject.Find("GvrMain/Head").transform;
        Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", "pc6");
        Umeng.Analytics.SetLogEnabled(false);
    }

    public void SetUIEnable(string uiname)
    { 
        // Every child whose name differs from uiname is hidden, so only matching children stay
        // active.
        for (int i = 0; i < root.childCount;i++ )
        {
            if (root.GetChild(i).name == uiname)
            {
                currentUI = root.GetChild(i);
                root.GetChild(i).gameObject.SetActive(true);
            }
            else {
                root.GetChild(i).gameObject.SetActive(false);
            }
        }
    }
    void OnGUI()
    {
    }
    // Update is called once per frame
    void Update()
    {
        CheckClose();
    }

    // 当前UI偏离视线过大时，关闭UI
    void CheckClose()
    {
        if (!currentUI)
        {
            return;
        }
        Vector3 uiForward = currentUI.transform.position - player.position;
        //世界坐标转换为相对坐标
        Vector4 uiForwardLocal = player.worldToLocalMatrix * new Vector4(uiForward.x, uiForward.y, uiForward.z, 0);
        // The direction to the menu, in head space with height dropped, is compared with the
        // head's own forward. Their dot product is the cosine of the horizontal angle between
        // them.
        Vector3 uiForwardLocalXZ = new Vector3(uiForwardLocal.x, 0, uiForwardLocal.z).normalized;
        Vector4 lookDirectionLocal = player.worldToLocalMatrix * new Vector4(player.forward.x, player.forward.y, player.forward.z, 0);
        Vector3 lookDirectionLocalXZ = new Vector3(lookDirectionLocal.x, lookDirectionLocal.y, lookDirectionLocal.z).normalized;
        if (currentUI.name == "Pass")
        {
            // The Pass menu tolerates about 32 degrees (cos 0.85) and other menus about 27 (cos
            // 0.89). At a dot of 0.87, Pass stays open while other menus close.
            if (Mathf.Abs(Vector3.Dot(uiForwardLocalXZ, lookDirectionLocalXZ)) < 0.85f)
            {
                currentUI.gameObject.SetActive(false);
                currentUI = null;
            }
        }
        else
        {
            if (Mathf.Abs(Vector3.Dot(uiForwardLocalXZ, lookDirectionLocalXZ)) < 0.89f)
            {
                currentUI.gameObject.SetActive(false);
                currentUI = null;
            }
        }
    }

}
