/*
 * Spreads the four arms of a crosshair outward while the attack input is held and pulls them back
 * in when it is released, and swaps between the normal and heavy reticle when a weapon change
 * completes. Start registers it with PlayerControl and subscribes to InputEvent. FirePress only
 * sets a flag, which Update reads each frame to grow or shrink the spread. OnDestroy removes both
 * subscriptions.
 */
using UnityEngine;

public class Crosshair:MonoBehaviour
{
    public GameObject normalWeap;
    public GameObject heavyWeap;
    public Transform left;
    public Transform right;
    public Transform top;
    public Transform down;

    void Start()
    {
        PlayerControl.Ins.SetCrosshair(this);
        InputEvent.Ins.ChangeWeapComplete += SelectCrosshair;
        InputEvent.Ins.Attack += FirePress;
    }
    public void SelectCrosshair(int index)
    {
        // Weapon indices 0 and 1 use the normal reticle, and anything above 1 uses the heavy one.
        bool isHeavy = index > 1;
        heavyWeap.SetActive(isHeavy);
        normalWeap.SetActive(!isHeavy);
    }

    bool isFire;
    public void FirePress(bool isDown)
    {
        if (isDown)
        {
            isFire = true;
        }
        else
            isFire = false;
    }


    float fireTime;
    /// <summary>
    /// Starts at 12, but the clamp in UDMove caps it at 10 on the first frame.
    /// </summary>
    float spread=12;
    void Update()
    {
        UDMove();
    }
    void UDMove() {

        // Spread grows at 80 per second while firing and falls at 30 per second otherwise, so it
        // takes 0.125 s to reach the cap of 10 and about 0.33 s to close from it.
        if (isFire)
        {
            spread += Time.deltaTime * 80;
            // fireTime grows only while firing and is reset only when spread has fully closed, so
            // after a long burst the wide multiplier stays in use while the arms shrink back.
            fireTime += Time.deltaTime;
        }
        else
            spread -= Time.deltaTime * 30;

        if (spread >= 10)
            spread = 10;

        if (spread <= 0)
        {
            fireTime= 0;
            spread = 0;
        }

        // Each arm sits 12 units from the centre plus spread times a multiplier chosen by
        // fireTime: 0.6, 1.2, 1.4 or 1.6. For example, 0.25 s of firing at full spread gives 12 +
        // 10 × 1.4 = 26.
        if (fireTime <= 0.1f)
        {
            top.localPosition = new Vector3(0, 0, 0) + new Vector3(0, 12,0) + new Vector3(0, spread * 0.6f, 0);
            down.localPosition = new Vector3(0, 0, 0) + new Vector3(0, -12, 0) + new Vector3(0, -spread * 0.6f, 0);
            left.localPosition = new Vector3(0, 0, 0) + new Vector3(-12, 0, 0) + new Vector3(-spread * 0.6f, 0, 0);
            right.localPosition = new Vector3(0, 0, 0) + new Vector3(12, 0, 0) + new Vector3(spread * 0.6f, 0, 0);
        }
        else if (fireTime <= 0.2)
        {
            top.localPosition = new Vector3(0, 0, 0) + new Vector3(0, 12, 0) + new Vector3(0, spread * 1.2f, 0);
            down.localPosition = new Vector3(0, 0, 0) + new Vector3(0, -12, 0) + new Vector3(0, -spread * 1.2f, 0);
            left.localPosition = new Vector3(0, 0, 0) + new Vector3(-12, 0, 0) + new Vector3(-spread * 1.2f, 0, 0);
            right.localPosition = new Vector3(0, 0, 0) + new Vector3(12, 0, 0) + new Vector3(spread * 1.2f, 0, 0);
        }
        else if (fireTime <= 0.3)
        {
            top.localPosition = new Vector3(0, 0, 0) + new Vector3(0, 12, 0) + new Vector3(0, spread * 1.4f, 0);
            down.localPosition = new Vector3(0, 0, 0) + new Vector3(0, -12, 0) + new Vector3(0, -spread * 1.4f, 0);
            left.localPosition = new Vector3(0, 0, 0) + new Vector3(-12, 0, 0) + new Vector3(-spread * 1.4f, 0, 0);
            right.localPosition = new Vector3(0, 0, 0) + new Vector3(12, 0, 0) + new Vector3(spread * 1.4f, 0, 0);
        }
        else
        {
            top.localPosition = new Vector3(0, 0, 0) + new Vector3(0, 12, 0) + new Vector3(0, spread * 1.6f, 0);
            down.localPosition = new Vector3(0, 0, 0) + new Vector3(0, -12, 0) + new Vector3(0, -spread * 1.6f, 0);
            left.localPosition = new Vector3(0, 0, 0) + new Vector3(-12, 0, 0) + new Vector3(-spread * 1.6f, 0, 0);
            right.localPosition = new Vector3(0, 0, 0) + new Vector3(12, 0, 0) + new Vector3(spread * 1.6f, 0, 0);
        }
    }
    public void OnDestroy()
    {
        InputEvent.Ins.ChangeWeapComplete -= SelectCrosshair;
        InputEvent.Ins.Attack -= FirePress;
    }
}
