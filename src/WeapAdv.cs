/*
 * Extends Weap with an Animation and the player's shared audio sources: ready and reload play
 * their named clips at the speed multipliers and return the time WeapUtil.PlayAnim reports, and
 * ready also plays its sound.
 */
using UnityEngine;


public class WeapAdv : Weap {

	public Animation anim;

	public float ReadySpeed = 1;
	public float ReloadSpeed = 1;

	public float fireAnimSpeed = 1f;

	public AudioClip fireSnd;
	public AudioClip readySnd;


	protected AudioSource soundfx
	{
		get
		{
			return PlayerControl.Ins.Firefx;
		}
	}

	protected AudioSource otherfx
	{
		get
		{
			return PlayerControl.Ins.Otherfx;
		}
			
	}


	protected override float ReadyStart()
	{

		float time = WeapUtil.PlayAnim(anim,"Ready",ReadySpeed);
		otherfx.volume = 1f;
		Voice.PlayOneShot(otherfx,readySnd,otherfx.volume,voiceType.forward );
		return time;
	}

	protected override float ReloadStart()
	{
		return WeapUtil.PlayAnim(anim,"Reload",ReloadSpeed);
	}

	 
}
