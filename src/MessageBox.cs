/*
 * A pop-up dialog instantiated from a Resources prefab under the view root, which is first moved
 * to the player's tip UI node. Show sets the text and chooses which button group appears. The
 * caller then chains OnComplete and OnCance to attach callbacks. An OK click runs complete and
 * then collects the box, while cancel collects it first and then runs cance.
 */
using System;
using UnityEngine;

/// <summary>
/// 消息弹窗
/// </summary>
public class MessageBox : MonoBehaviour
{
	public enum boxType
	{
		ok,
        okcance,
	}

    public Action complete;
    public Action cance;
    public GameObject ok;
    public GameObject okcance;
    public GameObject okdouble;
    public GameObject cancedouble;
    public UILabel tip;

    /// <summary>
    /// The single OK button and the two buttons of the pair get the handlers; the okcance object
    /// itself is only shown or hidden by Set.
    /// </summary>
    void Start()
    {
        UIEventListener.Get(ok).onClick = OkClick;
        UIEventListener.Get(okdouble).onClick = OkClick;
        UIEventListener.Get(cancedouble).onClick = CanceClick;
    }

    private void Set(string tip,boxType type)
    {
        this.tip.text = tip;
        ok.SetActive(type==boxType.ok);
        // Set clears complete, so OnComplete has to be called after Show, as chaining on the
        // returned box does; cance is not cleared here.
        complete = null;
        okcance.SetActive(type == boxType.okcance);
    }

    public MessageBox OnComplete(Action callBack)
    {
        this.complete = callBack;
        return this;

    }
    public MessageBox OnCance(Action callBack)
    {
        cance = callBack;
        return this;
    }


    private void OkClick(GameObject go) {
        if (complete!=null)
        {
            complete();
        }
       
        MemPool.ins.CollectAndDestory(gameObject, 0f);
    } 

    private void CanceClick(GameObject go)
    {
        MemPool.ins.CollectAndDestory(gameObject, 0f);
        if (cance != null) { cance(); }
        
    }
    /// <summary>
    /// type defaults to ok, which shows only the single confirm button.
    /// </summary>
    public static MessageBox Show(string tip,boxType type=boxType.ok) {
        var msgbox=(GameObject.Instantiate(Resources.Load("View/MessageBox")) as GameObject);
        msgbox.transform.parent = ViewManager.Ins.viewRoot;
        msgbox.transform.localScale = Vector3.one;
        msgbox.transform.localPosition = Vector3.zero;
        msgbox.transform.localRotation = Quaternion.identity;
        // Moving viewRoot itself relocates every view parented under it, not just this box.
        ViewManager.Ins.viewRoot.position = PlayerControl.Ins.tipuiNode.position;
        ViewManager.Ins.viewRoot.rotation = PlayerControl.Ins.tipuiNode.rotation;
        MessageBox mb = msgbox.GetComponent<MessageBox>();
        mb.Set(tip,type);
        return mb;

    }

}
