/*
 * Drives the in-battle HUD. Init subscribes to InputEvent and DataBind events and Hide
 * unsubscribes them, and the handlers update the health bar, score, wave count, boss bar, ammo,
 * weapon icon, item counts and cooldown overlays. In Pass mode it reads the current stage's three
 * star conditions from the pass config by reflection, shows them in tiaojian and counts timed ones
 * down once per second with InvokeRepeating. Update smooths the health and boss bars every frame
 * and opens an exit prompt on C outside Pass mode. InView raises left or right arrows for objects,
 * and CheckInView clears them once the object lies within the camera's field-of-view angle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class zhanDouView : BaseView {
/// <summary>
/// Countdown for FillCd: cdValue runs from cdMax down to zero, and it is back at cdMax only when no
/// countdown is running.
/// </summary>
private float cdMax = 5;
	private float cdValue = 5;
	/// <summary>
	/// The same countdown scheme, driven by hpCdFill and checked with hpcd &lt; hpcdMax to refuse a
	/// restart while it runs.
	/// </summary>
	private float hpcdMax = 5;
	private float hpcd = 5;
	public List<UITweener> uitw;
	public UI2DSprite slider;
	public UILabel score;
	/// <summary>
	/// HUD copy of the player's HP. Damage changes it and caps it at PlayerControl.HPMax *
	/// Increase.
	/// </summary>
	private float currentHP;
	public UITweener blood;
	public UITweener bloodMask;
	public GameObject rightArrow;
	public GameObject leftArrow;
	public GameObject jiaxueBtn;
	public GameObject shouleiBtn;
	public GameObject heavyButton;
	public UISlider bossHp;
	public UILabel waveNum;
	public UILabel[] tiaojian;
	public List<Sprite> gunicon;
	public UILabel ammoNum;
	public UI2DSprite weapIcon;
	public UI2DSprite heavyCd;
    public GameObject fireButton;
	/// <summary>
	/// Kept as a float so that bossHpCurrent / bossHpMax in GetBossHp_ divides as floats, e.g. 300
	/// / 1000 gives 0.3 rather than 0.
	/// </summary>
	private float bossHpCurrent;
	private int bossHpMax;
	/// <summary>
	/// complete, completeTimeDesc and maxTime belong to the star condition of type "1": its label,
	/// its text template with an @ placeholder, and its seconds left.
	/// </summary>
	private UILabel complete;
	private string completeTimeDesc;
	private int maxTime;
	/// <summary>
	/// bossdie, bossTimeDesc and bossMaxTime are the same three values for the star condition of
	/// type "11".
	/// </summary>
	private UILabel bossdie;
	private string bossTimeDesc;
	private int bossMaxTime;
	/// <summary>
	/// Set by TimeCompute when a type "11" condition exists. BossComing starts the BossDieTime
	/// countdown only when it is true.
	/// </summary>
	private bool bossInit;
	private UI2DSprite cdSprite;
	/// <summary>
	/// The object currently shown by each edge arrow. InView does nothing while both are set.
	/// </summary>
	GameObject gLeft;
	GameObject gRight;
	float time;
	UI2DSprite hpcdSprite;
	public override void Init()
	{
		InputEvent.Ins.PlayerInitComplete += InitComplete;
		InputEvent.Ins.DieEvent +=DieUIShow;
		InputEvent.Ins.Damage +=Damage;
		InputEvent.Ins.ScoreChange +=Score;
		InputEvent.Ins.BossHint +=BossComing;
		InputEvent.Ins.BossHpChange +=GetBossHp;
		InputEvent.Ins.InView += InView;
		InputEvent.Ins.computeCD += CDCompute;
        InputEvent.Ins.ChangeWeapComplete += ChangeWeapComplete;
		InputEvent.Ins.AmmoNum += AmmoNum;
		// judge only applies to Pass-mode star conditions, so it is subscribed only in that mode.
		if (PlayerDB.Ins.selectedMode == GameMode.Pass) {
			InputEvent.Ins.judge += judge;
		}
		DataBind.Ins.weapCD += HeavyCD;
		DataBind.Ins.weapCDEnd +=  heavyCdEnd;
		// Counts above 99 are shown as "99+", e.g. 150 shows "99+" and 42 shows "42".
		string hp = PlayerDB.Ins.GetItem (Def.hpID) > 99 ? 99 + "+" : PlayerDB.Ins.GetItem (Def.hpID)+"";
		jiaxueBtn.GetComponentInChildren<UILabel> ().text = hp;
		transform.FindChild ("show").gameObject.SetActive (false);
		currentHP = PlayerControl.Ins.HP;
		// The boss bar stays visible only if its value carried over above 0.01.
		bossHp.gameObject.SetActive (bossHp.value > 0.01f);
		bloodMask.ResetToBeginning ();
		score.text = ZombieDeadManager.Ins.CurrentScore + "";
		shouleiBtn.GetComponentInChildren<UILabel> ().text = PlayerDB.Ins.GetItem (Def.shoulei) + "";
		shouleiBtn.transform.FindChild ("CD").gameObject.SetActive (false);
		jiaxueBtn.transform.FindChild ("CD").gameObject.SetActive (false);
		LeftDisplay ();
		ClearCD ();
	}

	public override void Hide ()
	{
		bossInit=false;
		InputEvent.Ins.PlayerInitComplete -= InitComplete;
		InputEvent.Ins.DieEvent -=DieUIShow;
		InputEvent.Ins.Damage -=Damage;
		InputEvent.Ins.ScoreChange -=Score;
		InputEvent.Ins.BossHint -=BossComing;
		InputEvent.Ins.BossHpChange -=GetBossHp;
		DataBind.Ins.weapCD -= HeavyCD;
		DataBind.Ins.weapCDEnd -=  heavyCdEnd;
		InputEvent.Ins.computeCD -= CDCompute;
		InputEvent.Ins.InView -= InView;
		InputEvent.Ins.ChangeWeapComplete -= ChangeWeapComplete;
		InputEvent.Ins.AmmoNum -= AmmoNum;
		InputEvent.Ins.judge -= judge;
	}

	public void ChangeWeapComplete (int index)
	{
		weapIcon.sprite2D=gunicon[index];
	}

	void AmmoNum (string current, string max)
	{
		WeapType type=PlayerControl.Ins.currentWeap.weapType;
		if (type==WeapType.heavy) {
			return;
		}
		ammoNum.text=current;
	}

	void ClearCD ()
	{
		if(cdSprite)
		{
			cdSprite.fillAmount = 1;
			cdSprite.gameObject.SetActive(false);
		}
	}

	void InitComplete ()
	{
		for (int i = 0; i < uitw.Count; i++) {
			uitw[i].PlayForward();
		}
	}

	/// <summary>
	/// The pass config key is the 1-based stage number as a string, e.g. index 0 reads "1". For
	/// each starN field, type "1" starts the per-second CompeteTime countdown right away. Type "11"
	/// only arms the boss timer, which BossComing starts later.
	/// </summary>
	public void TimeCompute ()
	{
		int index=PlayerDB.Ins.currentGuankaIndex;
		pass info=Config.GetInfo<pass>((index+1)+"");
		Type type=info.GetType ();
		for (int i = 0; i < 3; i++) {
			string starField="star"+(i+1);
			string starType=type.GetField(starField).GetValue(info).ToString();

			string descField="star"+(i+1)+"Desc";
			string starDesc=type.GetField(descField).GetValue(info).ToString();

			string valueField="star"+(i+1)+"Value";
			string starValue=type.GetField(valueField).GetValue(info).ToString();

			if (starType=="1") {
				completeTimeDesc=starDesc;
				complete=tiaojian[i];
				maxTime=int.Parse(starValue);
				InvokeRepeating ("CompeteTime",0,1);
			}
			if (starType=="11") {
				bossTimeDesc=starDesc;
				bossdie=tiaojian[i];
				bossMaxTime=int.Parse(starValue);
				bossInit=true;
			}
		}
	}

	/// <summary>
	/// If the label already shows its "cha" marker, it is put back in the failure color with the @
	/// replaced by 0. LeftDisplay calls this after rewriting the labels.
	/// </summary>
	void GameTimeOver ()
	{
		if(complete.transform.FindChild("panDuan").FindChild("cha").gameObject.activeSelf) {
			complete.color=new Color(1f/255*209,1f/255*61,1f/255*9);
			complete.text=completeTimeDesc.Replace("@",0+"");
		}
	}

	void BossTimeOver ()
	{
		if(bossdie.transform.FindChild("panDuan").FindChild("cha").gameObject.activeSelf) {
			bossdie.color=new Color(1f/255*209,1f/255*61,1f/255*9);
			bossdie.text=bossTimeDesc.Replace("@",0+"");
		}
	}

	/// <summary>
	/// InvokeRepeating with no delay fires immediately, so a value of 30 first shows 29. The 30th
	/// tick reaches 0, shows the cross instead of the check, turns red and stops repeating.
	/// </summary>
	public void CompeteTime ()
	{
		maxTime--;
		if (maxTime<=0) {
			complete.color=new Color(1f/255*209,1f/255*61,1f/255*9);
			complete.transform.FindChild("panDuan").FindChild("cha").gameObject.SetActive(true);
			complete.transform.FindChild("panDuan").FindChild("gou").gameObject.SetActive(false);
			CancelInvoke("CompeteTime");
		}
		complete.text=completeTimeDesc.Replace("@",maxTime+"");
	}

	/// <summary>
	/// Works like CompeteTime for the boss-kill condition. BossComing starts it once per second.
	/// </summary>
	public void BossDieTime ()
	{
		bossMaxTime--;
		if (bossMaxTime<=0) {
			bossdie.color=new Color(1f/255*209,1f/255*61,1f/255*9);
			bossdie.transform.FindChild("panDuan").FindChild("cha").gameObject.SetActive(true);
			bossdie.transform.FindChild("panDuan").FindChild("gou").gameObject.SetActive(false);
			CancelInvoke("BossDieTime");
		}
		bossdie.text=bossTimeDesc.Replace("@",bossMaxTime+"");
	}

	/// <summary>
	/// Endless mode shows only the wave number. Pass mode writes all three conditions, with @
	/// replaced by their configured values, in yellow, so tiaojian needs at least three labels.
	/// Timed conditions are then re-marked as failed if their cross is already showing.
	/// </summary>
	public void LeftDisplay ()
	{
		if (PlayerDB.Ins.selectedMode == GameMode.Endless) {
			waveNum.text=ZombieDeadManager.Ins.currentWaveNum+"";

			for (int i = 0; i < tiaojian.Length; i++) {
				tiaojian[i].gameObject.SetActive(false);
			}
			waveNum.gameObject.SetActive(true);
		} else if (PlayerDB.Ins.selectedMode == GameMode.Pass) {
			int index=PlayerDB.Ins.currentGuankaIndex;
			pass info=Config.GetInfo<pass>((index+1)+"");
			Type type=info.GetType ();
			for (int i = 0; i < 3; i++) {
				string descField="star"+(i+1)+"Desc";
				string starDesc=type.GetField(descField).GetValue(info).ToString();

				string valueField="star"+(i+1)+"Value";
				string starValue=type.GetField(valueField).GetValue(info).ToString();

                string starField = "star" + (i+1);
                string starType = type.GetField(starField).GetValue(info).ToString();

				tiaojian [i].text = starDesc.Replace ("@", starValue);
				tiaojian [i].color=new Color(1,1f/255*237,0);

				if (starType=="1") {
					completeTimeDesc=starDesc;
					complete=tiaojian[i];
					GameTimeOver ();
				}
				if (starType=="11") {
					bossTimeDesc=starDesc;
					bossdie=tiaojian[i];
					BossTimeOver ();
				}
			}
			for (int i = 0; i < tiaojian.Length; i++) {
				tiaojian[i].gameObject.SetActive(true);
			}
			waveNum.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Fill is the remaining fraction inverted, e.g. value 2 of max 8 gives 0.75.
	/// </summary>
	private void HeavyCD (float value,float max)
	{
		if (!heavyCd) 
		{
	        return;
	    }
		heavyCd.gameObject.SetActive(true);
		heavyCd.fillAmount= 1-value/max;
	}

	/// <summary>
	/// index is the 0-based condition number, read from the typeN and starN fields. Type "1"
	/// conditions that are not timed show yellow while state holds, and red with a cross once it
	/// fails. Type "2" conditions show green with a check when met and yellow otherwise.
	/// </summary>
	private void judge (int index,bool state)
	{
		int gkIndex=PlayerDB.Ins.currentGuankaIndex;
		pass info=Config.GetInfo<pass>((gkIndex+1)+"");
		Type type=info.GetType ();
		string typeField="type"+(index+1);
		string starField="star"+(index+1);
		string starType=type.GetField(starField).GetValue(info).ToString();
		string condType=type.GetField(typeField).GetValue(info).ToString();
		if (condType== "1"&&starType!= "1"&&starType!= "11") {
			if (index >= tiaojian.Length)
				return;
			tiaojian [index].color = state ? new Color (1, 237f / 255, 0) : new Color (1f / 255 * 209, 1f / 255 * 61, 1f / 255 * 9);
			tiaojian[index].transform.FindChild("panDuan").FindChild("cha").gameObject.SetActive(!state);
			tiaojian[index].transform.FindChild("panDuan").FindChild("gou").gameObject.SetActive(false);
		} else if (condType== "2") {
			if (index >= tiaojian.Length)
				return;
			tiaojian [index].color = state ? new Color (1f/255*57,1f/255*250,1f/255*2) : new Color (1, 237f / 255, 0);
			tiaojian[index].transform.FindChild("panDuan").FindChild("cha").gameObject.SetActive(false);
			tiaojian[index].transform.FindChild("panDuan").FindChild("gou").gameObject.SetActive(state);
		}
	}

	private void heavyCdEnd ()
	{
		if (!heavyCd) 
		{
	        return;
	    }
		heavyCd.fillAmount= 1;
		heavyCd.gameObject.SetActive(false);
	}

	/// <summary>
	/// For "cure" it always shows the overlay and lowers the label by one, but starts FillCd only
	/// if no countdown is running. For "shoulei" it returns while hpCdFill is counting down, so the
	/// label changes only when a new countdown starts. The new label is the stored count minus one.
	/// </summary>
	public void CDCompute (string name)
	{
		if (name == "cure") {
			int hp=PlayerDB.Ins.GetItem (Def.hpID);
			Transform tr=jiaxueBtn.transform.FindChild("CD");
			tr.gameObject.SetActive(true);
			cdSprite=tr.GetComponent<UI2DSprite>();
			cdSprite.fillAmount=1;
			if(cdValue >= cdMax)
			{
				cdValue = cdMax;
				StartCoroutine(FillCd());
			}
			hp-=1;
			string hpv = hp > 99 ? 99 + "+" : hp+"";
			jiaxueBtn.GetComponentInChildren<UILabel> ().text = hpv;
		} else if (name == "shoulei") {
			int sl=PlayerDB.Ins.GetItem (Def.shoulei);
			GameObject shouleiCd=shouleiBtn.transform.FindChild("CD").gameObject;
			shouleiCd.SetActive(true);
			hpcdSprite=shouleiCd.GetComponent<UI2DSprite>();
			hpcdSprite.fillAmount=1;
			if(hpcd < hpcdMax)
			{
				return;
			}
			StartCoroutine(hpCdFill());
			sl-=1;
			string slv = sl > 99 ? 99 + "+" : sl+"";
			shouleiBtn.GetComponentInChildren<UILabel> ().text = slv;
		}
	}

	/// <summary>
	/// Does nothing without at least one grenade. Otherwise it fires the throw event, starts the
	/// shared cdSprite countdown if idle and lowers the label by one.
	/// </summary>
	public void ShouLeiClick (GameObject go)
	{
		int sl=PlayerDB.Ins.GetItem (Def.shoulei);
		if (sl > 0) {
			InputEvent.Ins.ThrowShouLeiExqute();
			Transform tr=go.transform.FindChild("CD");
			tr.gameObject.SetActive(true);
			cdSprite=tr.GetComponent<UI2DSprite>();
			cdSprite.fillAmount=1;
			if(cdValue >= cdMax)
			{
				cdValue = cdMax;
				StartCoroutine(FillCd());
			}
			sl-=1;
			string slv = sl > 99 ? 99 + "+" : sl+"";
			go.GetComponentInChildren<UILabel> ().text = slv;
		}
	}

	/// <summary>
	/// Each fixed step subtracts deltaTime and sets fill to cdValue / cdMax, e.g. 2.5 s into a 5 s
	/// cooldown the fill is 0.5. Resetting cdValue to cdMax at the end is what lets the next click
	/// start a new countdown.
	/// </summary>
	private IEnumerator FillCd()
	{
	    if (!cdSprite) 
		{
	        yield break;
	    }
	    while (cdSprite.fillAmount>=0.001f)
		{
	        cdValue -= Time.deltaTime;
			cdSprite.fillAmount = cdValue / cdMax;
	        yield return new WaitForFixedUpdate();
	    }
	    cdValue=cdMax;
		cdSprite.gameObject.SetActive(false);
	}

    public void Reload()
    {
        InputEvent.Ins.ReloadDownExqute();
    }

	/// <summary>
	/// Only the sign of the y component of the cross product decides the result.
	/// </summary>
	bool Judge (Vector3 cross)
	{
		if (cross.y > 0) {
			return true;
		}
		return false;
	}
	void InView (GameObject go)
	{
		if (gLeft && gRight) {
			return;
		}
		// Both tests cross a flipped player axis with the unit direction to go. Any case with left
		// true raises the left arrow, and every other case raises the right arrow.
		bool left = Judge(Vector3.Cross (-PlayerControl.Ins.transform.forward, (-PlayerControl.Ins.transform.position + go.transform.position).normalized));
		bool right = Judge(Vector3.Cross (-PlayerControl.Ins.transform.right, (-PlayerControl.Ins.transform.position + go.transform.position).normalized));
		if (left && right) {
			leftArrow.SetActive(true);
			gLeft=go;
		}
		else if (left && !right) {
			leftArrow.SetActive(true);
			gLeft = go;
		}
		else if(!left && right){
			gRight = go;
			rightArrow.SetActive(true);
		}
		else
		{
			rightArrow.SetActive(true);
			gRight = go;
		}
	}
	
	/// <summary>
	/// True when the angle between the player's forward and the direction to go is below
	/// fieldOfView, e.g. 40° against 60.
	/// </summary>
	bool CheckView (GameObject go)
	{
		Vector3 dir = go.transform.position - PlayerControl.Ins.transform.position;
		float angle = Vector3.Angle(dir, PlayerControl.Ins.transform.forward);
		return angle < PlayerControl.Ins.eyeCamera.fieldOfView;
	}
	
	/// <summary>
	/// time is never reset, so after the first 0.7 s of accumulated calls the check runs on every
	/// call.
	/// </summary>
	public void CheckInView()
	{
		time += Time.deltaTime;
		if (time < 0.7f) {
			return;
		}
		if(gLeft != null && CheckView(gLeft))
		{
			gLeft = null;
			leftArrow.SetActive(false);
		}
		
		if(gRight != null && CheckView(gRight))
		{
			gRight = null;
			rightArrow.SetActive(false);
		}
	}

	private void GetBossHp (int current, int max)
	{
		bossHpCurrent = current;
		bossHpMax = max;
	}

	/// <summary>
	/// velocity starts at 0 on every call, so each frame takes a single fresh damped step toward
	/// the ratio. The bar hides once the ratio reaches 0.001 or less.
	/// </summary>
	public void GetBossHp_ ()
	{
		var value = bossHpCurrent / bossHpMax;	
	    var velocity = 0.0f;
	    bossHp.value = Mathf.SmoothDamp(bossHp.value, value, ref velocity, 0.08f);
		if (value <= 0.001f) {
			bossHp.gameObject.SetActive(false);
		}
	}

	void BossComing ()
	{
		bossHp.gameObject.SetActive(true);
		if (bossInit) {
			InvokeRepeating("BossDieTime",0,1);
		}
	}

	/// <summary>
	/// Nothing happens at full HP. AddHP runs before the cooldown check, so a click during the hpcd
	/// countdown still heals; only the label update and a new countdown are skipped.
	/// </summary>
	void Jiaxue (GameObject go)
	{
        Debug.LogError("currentHP:"+currentHP+"      HPMAX:"+PlayerControl.HPMax+"        "+PlayerDB.Ins.Increase);
		item hpItem =Config.GetInfo<item> (Def.hpID+"");
		int addhp=hpItem.supplementHp;
		if (currentHP == PlayerControl.HPMax*PlayerDB.Ins.Increase) {
			return;
		}
		int hp=PlayerDB.Ins.GetItem (Def.hpID);
		if (hp > 0) {
			PlayerControl.Ins.AddHP();
			GameObject hpshow=go.transform.FindChild("CD").gameObject;
			hpshow.SetActive(true);
			hpcdSprite=hpshow.GetComponent<UI2DSprite>();
			hpcdSprite.fillAmount=1;
			if(hpcd < hpcdMax)
			{
				return;
			}
			StartCoroutine(hpCdFill());
			hp-=1;
			string hpv = hp > 99 ? 99 + "+" : hp+"";
			go.GetComponentInChildren<UILabel> ().text = hpv;
		}
    }

	/// <summary>
	/// Like FillCd, but it restores the fill to 1 before hiding the overlay.
	/// </summary>
	private IEnumerator hpCdFill()
	{
	    if (!hpcdSprite) 
		{
	        yield break;
	    }
	    while (hpcdSprite.fillAmount>=0.001f)
		{
            hpcd -= Time.deltaTime;
			hpcdSprite.fillAmount = hpcd / hpcdMax;
	        yield return new WaitForFixedUpdate();
	    }
	    hpcd=hpcdMax;
		hpcdSprite.fillAmount = 1;
		hpcdSprite.gameObject.SetActive(false);
	}

	/// <summary>
	/// Mirrors PlayerControl's Left and Right flags onto the two arrows.
	/// </summary>
	void MonsCaution()
	{
		if(PlayerControl.Ins.Left)
			leftArrow.SetActive(true);
		else
			leftArrow.SetActive(false);
		
		
		if(PlayerControl.Ins.Right)
			rightArrow.SetActive(true);
		else
			rightArrow.SetActive(false);
	}

	/// <summary>
	/// Positive values heal and negative values damage. Only the upper end is capped, e.g. HPMax
	/// 100 with Increase 1.5 caps at 150. Only damage replays the blood tweens from their start.
	/// </summary>
	public void Damage (int value)
	{
		currentHP += value;
		if (currentHP >= PlayerControl.HPMax*PlayerDB.Ins.Increase) {
			currentHP = PlayerControl.HPMax*PlayerDB.Ins.Increase;
		}
		if (value < 0 ) {
            blood.ResetToBeginning();
            blood.PlayForward();
            bloodMask.ResetToBeginning();
            bloodMask.PlayForward();
		}
	}

	public void Score (int value)
	{
		score.text = value + "";
	}

	void Update ()
	{
		this.SliderSlide ();
		waveNum.text = ZombieDeadManager.Ins.currentWaveNum + "";
		GetBossHp_ ();
		// Time.timeScale 0 freezes the game while the prompt is open. Both OK and cancel set it
		// back to 1, and OK loads the VRUI scene with mainView.
		if (CPInput.GetButtonDown (MJKeyCode.C)&&PlayerDB.Ins.selectedMode != GameMode.Pass) {
			Time.timeScale=0;
			MessageBox box = MessageBox.Show ("是否退出游戏", MessageBox.boxType.okcance).OnComplete (() => {
				PlayerDB.LoadScene ("VRUI", "mainView");
				Time.timeScale=1;
			}).OnCance (() => {
				Time.timeScale=1;
			});
			box.transform.localPosition = new Vector3 (0, 0, 230);
		}
	}

	/// <summary>
	/// The target is the HP fraction, e.g. 75 of a 150 cap gives 0.5. A fresh velocity each frame
	/// gives one damped step per frame.
	/// </summary>
	private void SliderSlide ()
	{
		var value = currentHP / (PlayerControl.HPMax*PlayerDB.Ins.Increase);	
		var velocity = 0.0f;
		slider.fillAmount = Mathf.SmoothDamp(slider.fillAmount, value, ref velocity, 0.08f);
	}

	public void DieUIShow ()
	{
		ViewManager.Ins.Show<DieView> ();
	}

	/// <summary>
	/// Pauses the player first, then shows the pause view.
	/// </summary>
	public void Pause ()
	{
		PlayerControl.Ins.Pause ();
		ViewManager.Ins.Show<PauseView> ();
	}
}
