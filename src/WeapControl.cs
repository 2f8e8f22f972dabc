/*
 * Holds the player's equipped weapons, keyed by gun type minus one, and routes input events to
 * them. Start subscribes six handlers on InputEvent and builds the list through Init, and
 * OnDestroy removes the same six. ChangeWeap hides the old weapon and readies the new one. Leaving
 * a heavy weapon starts a cooldown, which Update counts down and reports through DataBind. Each
 * frame Update passes the held-fire flag to the current weapon's AttackLoop.
 */
using UnityEngine;
using System.Collections.Generic;


public class WeapControl : MonoBehaviour
{
    public Dictionary<int, Weap> weapList = new Dictionary<int, Weap>(3);
    public Weap currentWeap;

    public int CurrentWeapIndex { get; private set; }

	public int PreviousWeapIndex { get; private set; }

    /// <summary>
    /// Seconds left before a heavy weapon may be selected again; it is set when switching away from
    /// one and counted down in Update, while weapCDMax keeps the start value for the progress
    /// report.
    /// </summary>
    private float weapCd;

    private float weapCDMax;

    void Start() {
        InputEvent.Ins.FirePress += FirePress;
        InputEvent.Ins.FireDown += FireDown;
        InputEvent.Ins.ReloadDown += ReloadDown;
        InputEvent.Ins.ChangeWeap += ChangeWeap;
        InputEvent.Ins.zhandouComplete += zdComplete;
        InputEvent.Ins.DieEvent += PlayerDie;
        Init();
    }

    /// <summary>
    /// Clears the held-fire flag so a press recorded before the component was disabled does not
    /// keep AttackLoop firing.
    /// </summary>
    public void OnEnable()
    {
        pressDown = false;
    }

    bool pressDown;

    /// <summary>
    /// True from a successful weapon change until the next fire press or zdComplete, so FirePress
    /// records usage at most once per selection.
    /// </summary>
    bool useweapState;

    int weapIndex = -1;


    float waitime = 0.3f;
    /// <summary>
    /// Last hit of EnemyCheck's aim ray; null when nothing is being aimed at.
    /// </summary>
    RaycastHit? lastAimHit;
    float timesub;


 

    public void ChangeWeap(int index)
    {
		if(PlayerControl.Ins.AllowChangeWeap){

			// Selecting the current index again is ignored, except index 0, which is readied again
			// each time.
			if (CurrentWeapIndex == index&&CurrentWeapIndex!=0)
				return;

            // Both shared audio sources drop their clips so the outgoing weapon's clip does not
            // stay assigned to them.
            PlayerControl.Ins.Firefx.clip = null;
            PlayerControl.Ins.Otherfx.clip = null;

            Weap weap;
            if (weapList.TryGetValue(index, out weap))
            {
                // A heavy weapon cannot be picked while the cooldown runs; the request is refused
                // before any state changes.
                if (weap.weapType == WeapType.heavy && weapCd > 0)
                {
                    return;
                }
				// PreviousWeapIndex must be stored before the lookup below, which uses it to find
				// the weapon being left.
				PreviousWeapIndex = CurrentWeapIndex;
				CurrentWeapIndex = index;

				Weap previousWeap;
				if (weapList.TryGetValue(PreviousWeapIndex, out previousWeap))
				{
					if (previousWeap.weapType == WeapType.heavy)
					{
						// Leaving a heavy weapon starts the cooldown at its data cd; for example,
						// cd 10 blocks choosing any heavy weapon for 10 seconds.
						weapCDMax = weapCd = previousWeap.WeapData.data.cd;
					}
					previousWeap.Hide();
				}
                PlayerControl.Ins.currentWeap = weap;
                currentWeap = weap;
                weap.Ready();
                useweapState = true;
                InputEvent.Ins.ChangeWeapCompleteExqute(index);
            }
        }
    }

    

    public void FirePress(bool press)
    {
        // pressDown is read every frame by Update and passed to AttackLoop.
        pressDown = press;
        if (press && useweapState)
        {
            useweapState = false;

            if (currentWeap.weapType == WeapType.shoot || currentWeap.weapType == WeapType.knife)
            {

            }
            else if (currentWeap.weapType == WeapType.heavy)
            {
                // Heavy weapons also raise a separate use counter; every type then records its
                // weapon ID as used.
                ZombieDeadManager.Ins.tjjudge.HeavyUseTimes++;
            }
            ZombieDeadManager.Ins.tjjudge.AddUseWeap(currentWeap.WeapData.data.ID);
        }
    }

    public void FireDown()
    {
        // Knives attack on the press edge, while other types are driven by AttackLoop.
        if (currentWeap && currentWeap.weapType == WeapType.knife)
        {
            currentWeap.Attack();
        }
    }


    public void ReloadDown()
    {
        if (currentWeap && currentWeap.weapType == WeapType.shoot)
        {
            currentWeap.Reload();
        }
    }



    /// <summary>
    /// Maps Space to the same fire handlers as the input events, A to a throw through
    /// PlayerControl, and R to stepping through weapon indices.
    /// </summary>
    void Test()
    {
        if (Input.GetKey(KeyCode.Space))
        {
            pressDown = true;
        }
        else {
            pressDown = false;
        }



        if (Input.GetKeyUp(KeyCode.Space))
        {
            FirePress(false);
        }   
        if (Input.GetKeyDown(KeyCode.Space))
        {
            FireDown();
            FirePress(true);
        }

        if (Input.GetKeyDown(KeyCode.A))
        {
            PlayerControl.Ins.ThrowShouLei();
        }

           

        if (Input.GetKeyDown(KeyCode.R))
        {
            // The check runs before the pre-increment, so the requested indices run 0, 1, 2, 3, 0,
            // and so on.
            weapIndex = weapIndex > 2 ? -1 : weapIndex;
            InputEvent.Ins.ChangeWeapExqute(++weapIndex);
        }
    }

    void zdComplete()
    {
        pressDown = false;
        useweapState = false;
    }


    void Update()
    {
        if (currentWeap)
            currentWeap.AttackLoop(pressDown);

        // Counts down while weapCd is at least zero and notifies DataBind each frame. Since weapCd
        // starts at 0, the first frame drops it below zero and raises the end event once; after
        // that it idles until a heavy weapon is left.
        if (weapCd >= 0)
        {
            weapCd -= Time.deltaTime;
            DataBind.Ins.weapCDExqute(weapCd, weapCDMax);
            if (weapCd <= 0)
            {
                DataBind.Ins.weapCDEndExqute();
            }
        }
        
    }

    void PlayerDie() {
        // Calls DestroyBlood on the CharacterSystem of the last aimed transform's parent, if that
        // transform and component still exist.
        if (lastAimHit.HasValue)
        {
            if (lastAimHit.Value.transform)
            {
                CharacterSystem cs = lastAimHit.Value.transform.parent.GetComponent<CharacterSystem>();
                if (cs)
                {
                    cs.DestroyBlood();
                }
            }
        }
    }


    /// <summary>
    /// Runs at most once per waitime (0.3 s) of summed frame time. It casts from the eye camera
    /// along WeapUtil.AttackDirection(0), up to 5000 units, against layer 12 only.
    /// </summary>
    public void EnemyCheck() {
        timesub += Time.deltaTime;
        if (timesub <= waitime)
            return;
        timesub = 0;

        RaycastHit hit;
        var dir = WeapUtil.AttackDirection(0);
        var hitTarget = Physics.Raycast(PlayerControl.Ins.eyeCamera.transform.position, dir, out hit, 5000f, 1 << 12);

        if (hitTarget && hit.transform != null)
        {
            // The CharacterSystem is looked up on the hit transform's parent, not on the
            // collider's own object.
            CharacterSystem cs = hit.transform.parent.GetComponent<CharacterSystem>();
            if (cs)
            {


                if (lastAimHit.HasValue)
                {
                    if (lastAimHit.Value.transform != null)
                    {
                        // Same target as the last check, so there is nothing to update.
                        if (lastAimHit.Value.transform == hit.transform)
                        {
                            return;
                        }

                        CharacterSystem previousTarget = lastAimHit.Value.transform.parent.GetComponent<CharacterSystem>();
                        // On a change of target, the previous target gets DestroyBlood and the new
                        // one is marked.
                        if (lastAimHit.Value.transform != hit.transform && previousTarget!=null)
                        {
                            previousTarget.DestroyBlood();
                            cs.BeCheckAsTarget();
                        }
                    }
                }


                cs.BeCheckAsTarget();

                lastAimHit = hit;
            }
        }
        else
        {
            // The ray missed, so the old target is cleared and forgotten; if its transform was
            // already destroyed, lastAimHit is left as it is.
            if (lastAimHit.HasValue)
            {
                if (lastAimHit.Value.transform != null)
                {
                    CharacterSystem cs =  lastAimHit.Value.transform.parent.GetComponent<CharacterSystem>();
                    if (cs)
                    {
                        cs.DestroyBlood();
                    }
                    lastAimHit = null;
                }
            }
        }
 
    }


    /// <summary>
    /// index pistol = 0;
    /// 
    /// shoot=1;
    /// 
	/// heavy=2
    /// </summary>
    public void Init()
    {
        // Rebuilds the list from PlayerDB's stored list, loading only equipped entries.
        weapList.Clear();
        for (int i = 0; i < PlayerDB.Ins.GetweapSotreList().Count; i++)
        {
            GunStore weapinfo = PlayerDB.Ins.GetweapSotreList()[i];
			if (weapinfo.eqump)
             {
                 // Keys are gun.type - 1, so type 1 lands on index 0; a later equipped gun of an
                 // already filled type is skipped.
                 if (weapList.ContainsKey(weapinfo.gun .type-1))
                 {
                     continue;
                 }
                 GameObject weapGo = LoadWeap(weapinfo.gun.name);
                 // Parented to the player's weapon node with an identity local transform, so the
                 // instance sits exactly at that node.
                 weapGo.transform.parent = PlayerControl.Ins.weapNode;
                 weapGo.transform.localPosition = Vector3.zero;
                 weapGo.transform.localRotation = Quaternion.identity;
                 weapGo.transform.localScale = Vector3.one;
                 weapGo.name = weapinfo.gun.name;
                 Weap weap = weapGo.GetComponent<Weap>();
                 weap.CreateWeap(weapinfo.weapID);
				weapList.Add(weapinfo.gun.type-1, weap);
				
             }
        }
    }


  

    GameObject LoadWeap(string name)
    {
        // Loads Resources/Weap/<trimmed name> and returns the instance deactivated.
        name = name.Trim();
        GameObject prefab = Resources.Load<GameObject>("Weap/" + name);
        if (prefab == null)
        {
            Debug.LogError(name);
        }
        GameObject weapGo = Instantiate(prefab);
        weapGo.SetActive(false);
        return weapGo;
    }

	public void OnDestroy()
	{
		// Must mirror the subscriptions in Start, because InputEvent.Ins holds delegates to this
		// component.
		InputEvent.Ins.FirePress -= FirePress;
        InputEvent.Ins.FireDown -= FireDown;
        InputEvent.Ins.ReloadDown -= ReloadDown;
        InputEvent.Ins.ChangeWeap -= ChangeWeap;
        InputEvent.Ins.zhandouComplete -= zdComplete;
        InputEvent.Ins.DieEvent -= PlayerDie;
	}




}
