/*
 * Weapon buttons send change requests through InputEvent, and the swap animation runs only when
 * ChangeWeapComplete returns an index. Index 0 runs ChangeFuWeap and index 1 runs ChangZhuWeap.
 * These methods set the TweenTransform endpoints, restart the tweens and start a 0.15 second
 * timer. When the timer ends, Update swaps the NGUI sprite depths so the buttons draw in the new
 * order. AmmoNum events write the current count into the label that matches PlayerControl's
 * current weapon type.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class ChangeGunButton : MonoBehaviour
{
    public GameObject zhuWuQiButton;
    public GameObject fuWuQiButton;
    public GameObject heavyButton;
    public TweenAlpha zhuWuQiButtonTA;
    public TweenAlpha fuWuQiButtonTA;
    public TweenRotation changeLogoTR;
    public TweenTransform zhuWuQiButtonTT;
    public TweenTransform fuWuQiButtonTT;
    public Transform front;
    public Transform behind;
    public UI2DSprite[] zhuwuqiSprite;
    public UI2DSprite[] fuwuqiSprite;
    private bool isZhuWuQiClick = false;
    private Sprite[] roleSprites;
    public List<UILabel> ammoNum;
    public List<GameObject> crossFire;
    public float timer = 0;

    void Awake()
    {
        roleSprites = new Sprite[4];

        UIEventListener.Get(zhuWuQiButton).onClick = ZhuWuQiButtonClick;
        UIEventListener.Get(fuWuQiButton).onClick = FuWuQiButton;

        // DisableBtn reads indices 0 to 3, so the Sprite resources folder must yield at least four
        // sprites, in the order LoadAll returns them.
        roleSprites = Resources.LoadAll<Sprite>("Sprite");
    }

    void Start()
    {
        InputEvent.Ins.AmmoNum += AmmoNum;
        InputEvent.Ins.ChangeWeapComplete += ChangeWeap;

        // ammoNum needs a third entry as well, because AmmoNum writes heavy-weapon counts to index
        // 2.
        ammoNum[0].text = string.Empty;
        ammoNum[1].text = string.Empty;
    }

    private void ChangeWeap(int index)
    {
        // Any other index, such as the 2 sent by HeavyButton, plays no animation.
        switch (index)
        {
            case 0:
                {
                    ChangeFuWeap();
                    break;
                }
            case 1:
                {
                    ChangZhuWeap();
                    break;
                }
        }
    }

    void AmmoNum(string current, string max)
    {
        // If there is no current weapon, the method returns before touching any label, so no label
        // can be chosen.
        if (!PlayerControl.Ins.currentWeap)
        {
            return;
        }

        var type = PlayerControl.Ins.currentWeap.weapType;
        // heavy writes to ammoNum[2], shoot to ammoNum[0], and every other type to ammoNum[1].
        var label = type == WeapType.heavy ? ammoNum[2] : (type == WeapType.shoot ? ammoNum[0] : ammoNum[1]);
        label.text = current;
    }

    void Update()
    {
        if (timer > 0)
        {
            timer -= Time.deltaTime;

            // The depth swap runs once, on the frame the timer first reaches zero. A new switch
            // during that time restarts the 0.15 second wait.
            if (timer <= 0)
            {
                if (isZhuWuQiClick)
                {
                    zhuWuQiButton.GetComponent<UI2DSprite>().depth = 2;
                    fuWuQiButton.GetComponent<UI2DSprite>().depth = 3;
                }
                else
                {
                    fuWuQiButton.GetComponent<UI2DSprite>().depth = 2;
                    zhuWuQiButton.GetComponent<UI2DSprite>().depth = 3;
                }
            }
        }
    }

    public void DisableBtn()
    {
        // The z value of zhuWuQiButton's local position decides which sprite pair both buttons
        // get.
        if (zhuWuQiButton.transform.localPosition.z > 20)
        {
            zhuWuQiButton.GetComponent<UI2DSprite>().sprite2D = roleSprites[3];
            fuWuQiButton.GetComponent<UI2DSprite>().sprite2D = roleSprites[0];
        }
        else
        {
            zhuWuQiButton.GetComponent<UI2DSprite>().sprite2D = roleSprites[2];
            fuWuQiButton.GetComponent<UI2DSprite>().sprite2D = roleSprites[1];
        }
    }

    public void ZhuWuQiButtonClick(GameObject go)
    {
        InputEvent.Ins.ChangeWeapExqute(1);
    }

    void ChangZhuWeap()
    {
        timer = 0.15f;
        isZhuWuQiClick = true;

        zhuWuQiButtonTA.PlayForward();

        // The endpoints are set before ResetToBeginning, so the tween snaps to the new start
        // instead of the previous one.
        zhuWuQiButtonTT.from = front;
        zhuWuQiButtonTT.to = behind;

        zhuWuQiButtonTT.ResetToBeginning();
        zhuWuQiButtonTT.PlayForward();

        fuWuQiButtonTT.from = behind;
        fuWuQiButtonTT.to = front;
        fuWuQiButtonTA.PlayForward();
        fuWuQiButtonTT.ResetToBeginning();
        fuWuQiButtonTT.PlayForward();
        changeLogoTR.PlayForward();
    }

    void ChangeFuWeap()
    {
        timer = 0.15f;
        isZhuWuQiClick = false;

        fuWuQiButtonTT.from = front;
        fuWuQiButtonTT.to = behind;
        // PlayReverse undoes the alpha fades that ChangZhuWeap played forward, which keeps the two
        // paths symmetric.
        fuWuQiButtonTA.PlayReverse();

        fuWuQiButtonTT.ResetToBeginning();
        fuWuQiButtonTT.PlayForward();


        zhuWuQiButtonTT.from = behind;
        zhuWuQiButtonTT.to = front;
        zhuWuQiButtonTA.PlayReverse();
        zhuWuQiButtonTT.ResetToBeginning();
        zhuWuQiButtonTT.PlayForward();
        changeLogoTR.PlayReverse();
    }

    public void FuWuQiButton(GameObject go)
    {
        InputEvent.Ins.ChangeWeapExqute(0);
    }

    public void HeavyButton(GameObject go)
    {
        InputEvent.Ins.ChangeWeapExqute(2);
    }

    public void OnDestroy()
    {
        // These lines remove the handlers added in Start, so the InputEvent singleton does not
        // call a destroyed component.
        InputEvent.Ins.AmmoNum -= AmmoNum;
        InputEvent.Ins.ChangeWeapComplete -= ChangeWeap;
    }
}
