/*
 * Moves between menu screens by activating one view, hiding another and replaying the entry
 * position tweens of the view being shown. Each forward method has a Back counterpart that
 * reverses it. The upgrades screen is opened from gunView and returns to gunView, not to mainView.
 */
using UnityEngine;

public class ChangeView : MonoBehaviour
{
    public GameObject mainView;
    public GameObject zhanDouView;
    public GameObject gunView;
    public GameObject gunUpgrades;
    public TweenPosition[] mainViewTP;
    public TweenPosition[] zhanDouViewTP;
    public TweenPosition[] gunViewTP;
    public TweenPosition[] gunUpgradesTP;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    public void WuJinClick() {
        mainView.SetActive(false);
        zhanDouView.SetActive(true);
        PlayTweenPosition(zhanDouViewTP);
    }
    public void zhanDouViewBack() {
        mainView.SetActive(true);
        zhanDouView.SetActive(false);
        PlayTweenPosition(mainViewTP);
    }
    public void Gun() {
        mainView.SetActive(false);
        gunView.SetActive(true);
        PlayTweenPosition(gunViewTP);
    }
    public void GunBack() {
        mainView.SetActive(true);
        gunView.SetActive(false);
        PlayTweenPosition(mainViewTP);
    }
    public void GunUpgrades() {
        gunView.SetActive(false);
        gunUpgrades.SetActive(true);
        PlayTweenPosition(gunUpgradesTP);
    }
    public void GunUpgradesBack() {
        gunView.SetActive(true);
        gunUpgrades.SetActive(false);
        PlayTweenPosition(gunViewTP);
    }
    /// <summary>
    /// Every tween is reset before PlayForward, so a view that was shown before slides in again
    /// from its start position instead of staying at its end.
    /// </summary>
    public void PlayTweenPosition(TweenPosition[] t)
    { 
        for(int i=0;i<t.Length;i++)
            {
                t[i].ResetToBeginning();
                t[i].PlayForward();
            }
    }
}
