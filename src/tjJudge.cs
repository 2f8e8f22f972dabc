/*
 * Tracks one level run's statistics and decides which of the level's three star conditions are
 * met. Each condition comes from the level's pass config row: a type number picks a predicate from
 * judgeAction, and a value is its threshold. Setting a tracked property, counting a shot or adding
 * a new weapon recomputes all three stars into the tjResult bitmask and raises jugdeExqute once
 * per star. The constructor builds the predicate lists, which judging needs.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class tjJudge
{

	public int tjState;


	/// <summary>
	/// Bit i set means star i+1 is met; e.g. 5 (binary 101) means stars 1 and 3.
	/// </summary>
	public int tjResult;
	

	int gkindex;
	float completeTime;
	/// <summary>
	/// IDs of the distinct weapons used this run, in first-use order.
	/// </summary>
	List<int> useWeap;
	int usedShouLie;
	int usedAddHp;
	float hitRate;
	int attackcount;
	int hitcount;
	int heavyUseTimes;
	float bossDieTime;
	float hitHeadCount;
	float hpRate = 100;
	List<Func<int,bool>> judgeAction;
	List<Func<int,bool>> showAction;
	/// <summary>
	/// Written only by ShowResult and kept apart from tjResult.
	/// </summary>
	public List<bool> resultState = new List<bool>(){false,false,false};
    public float startTime;
    public float bossStartTime;

    public tjJudge(int gkindex)//普通存档模式构造函数
    {
        this.gkindex = gkindex;
        useWeap = new List<int>();
        InitTJList();
    }

    /// <summary>
    /// Every setter here judges again at once, so each assignment triggers config lookups and three
    /// events.
    /// </summary>
    public float CompleteTime {
        get
        {
            return completeTime;
        }
        set
        {
            completeTime = value;
            Judege();
        }
    }
    public int UsedShouLie
    {
		get
		{
			return usedShouLie;
		}
		set
		{
			usedShouLie = value;
            Judege();
        }
    }
    public int UsedAddHp
    {
        get
        {
            return usedAddHp;
        }
        set
        {
            usedAddHp = value;
            Judege();
        }
    }
	public int HeavyUseTimes
	{
		get
		{
		return heavyUseTimes;
		}

		set
		{
		heavyUseTimes = value;
            Judege();
        }
    }

	public float HitHeadCount
	{
		get
		{
		return hitHeadCount;
		}

		set
		{
			hitHeadCount = value;
			Judege();
		}
	}
	public float BossDieTime
	{
		set
		{
		bossDieTime = value;
            Judege();
        }
    }
	public float HpRate {
		get
		{
			return hpRate;
		}
		set
		{
			hpRate = value;
            Judege();
        }
	}

	/// <summary>
	/// Every call counts as an attack, and it counts as a hit only when the ray struck something on
	/// the enemy layer, since a miss has no transform; 3 hits in 4 calls gives 0.75, so the rate
	/// runs from 0 to 1.
	/// </summary>
	public float HitRate(RaycastHit hit)
	{

		if(hit.transform&&hit.transform.gameObject.layer== LayerMask.NameToLayer("enemy"))
		{
			hitcount++;
		}
		attackcount++;
		hitRate = ((float)hitcount/(float)attackcount);
		Judege();
		return hitRate;
	}

	public void AddUseWeap(int weapID)
	{
        // Repeated IDs are ignored and do not trigger judging.
        if (!useWeap.Exists(i=> {return i == weapID;} ))//判断不存在
        {
            useWeap.Add(weapID);
			Judege();
        }
     }
    /// <summary>
    /// 马上判断
    /// </summary>
    void Judege()
    {
		GetResult();

		for (int i = 0; i < 3; i++) {
			
			bool met = (tjResult & (1 << i))>0;
			InputEvent.Ins.jugdeExqute(i, met);
		}
	}

    /// <summary>
    /// 在整个关卡游戏结束后统一判断结果
    /// </summary>
   public void GetResult()
    {
        // Row ID is gkindex + 1, e.g. index 0 reads row "1".
        pass passInfo = Config.GetInfo<pass>((gkindex + 1).ToString());
        var passType = passInfo.GetType();
        for (int i = 0; i < 3; i++)
        {
            var indexStr = "star" + (i + 1);
            var valueIndexStr = "star" + (i + 1) + "Value";
            // The fields star1–star3 and star1Value–star3Value are read by reflection; type n
            // selects judgeAction[n - 1], and a non-numeric value logs an error and leaves that
            // star's bit as it was.
            var judegeValue = (passType.GetField(valueIndexStr).GetValue(passInfo).ToString());
            int judgeType = (int)passType.GetField(indexStr).GetValue(passInfo);
            int judgeValue = 0;
            bool isnumber = int.TryParse(judegeValue, out judgeValue);
            if (isnumber)
            {
                bool result = judgeAction[judgeType - 1](judgeValue);
                SetCompleteState(i, result);
            }
            else {
                Debug.LogError("数据有误");
            }


        }
    }
    /// <summary>
    /// 只是通关结束后需要显示结果时调用的方法，不会保存结果
    /// </summary>
    public List<bool> ShowResult()
    {
        // Same evaluation, but it uses showAction and writes into resultState, so tjResult is
        // untouched.
        pass passInfo = Config.GetInfo<pass>((gkindex + 1).ToString());
        var passType = passInfo.GetType();
        for (int i = 0; i < 3; i++)
        {
            var indexStr = "star" + (i + 1);
            var valueIndexStr = "star" + (i + 1) + "Value";
            var judegeValue = (passType.GetField(valueIndexStr).GetValue(passInfo).ToString());
            int judgeType = (int)passType.GetField(indexStr).GetValue(passInfo);
            int judgeValue = 0;
            bool isnumber = int.TryParse(judegeValue, out judgeValue);
            if (isnumber)
            {
                resultState[i] = showAction[judgeType - 1](judgeValue);
            }
        }
        return resultState;
    }
    public int GetStarNum()
    {
        int num = 0;
        for (int i = 0; i < 3; i++)
        {
            // Counts the set bits among the three lowest, so 5 gives 2 stars.
            bool result = (tjResult & (1 << i)) > 0;
            if (result)
            {
                num++;
            }
        }
        return num;
    }
    public List<bool> GetTJState()
    {
        List<bool> starlist = new List<bool>(3);
        for (int i = 0; i < 3; i++)
        {
            bool result = (tjResult & (1 << i)) > 0;
            starlist.Add(result);
        }
        return starlist;
    }

    public void SetCompleteState(int index,bool state)
    {
        if (state)
        {
            tjResult |= (1 << index);
        }
        else
        {
            tjResult &= ~(1 << index);
        }

    }
    public bool GetComplteState(int index)
    {

        var val = tjResult & (1 << index);
        return val > 0;
    }
    /// <summary>
    /// Both lists hold the same 17 predicates in the same order; types 4–8 ignore their value, and
    /// types 9–17 compare a statistic with it.
    /// </summary>
    public void InitTJList()
    {
        judgeAction = new List<Func<int, bool>>()
        {
            TJ1,Tj2,Tj3,(int v)=>{return usedShouLie<=0;},(int v)=>{return usedAddHp<=0;},(int v)=>{return heavyUseTimes<=0;},
            (int v)=>{
                return !UseWeapType().Exists(i=> { return i== WeapType.shoot; });
            },
             (int v)=>{
                 return !UseWeapType().Exists(i=> { return i== WeapType.knife; });
             },
             (int v)=>{
		return hitRate>=v;
			},
			(int v)=>{
			return heavyUseTimes<=v;
			},
			(int v)=>{
			return bossDieTime<=v;
			},
			(int v)=>{
			return hitHeadCount>=v;
			},
			(int v)=>{
			return usedShouLie<=v;
			},(int v)=>{
			return usedAddHp<=v;
			},
			(int v)=>{
			return usedShouLie>=v;
			},(int v)=>{
			return usedAddHp>=v;
			},(int v)=>{
			return hpRate >= v;
			},

        };
        showAction = new List<Func<int, bool>>()
        {
            TJ1,Tj2,Tj3,(int v)=>{return usedShouLie<=0;},(int v)=>{return usedAddHp<=0;},(int v)=>{return heavyUseTimes<=0;},
            (int v)=>{
                return !UseWeapType().Exists(i=> { return i== WeapType.shoot; });
            },
             (int v)=>{
                 return !UseWeapType().Exists(i=> { return i== WeapType.knife; });
             },
             (int v)=>{
                 return hitRate>=v;
             },
                (int v)=>{
                    return heavyUseTimes<=v;
                },
                (int v)=>{
                    return bossDieTime<=v;
                },
                (int v)=>{
                    return hitHeadCount>=v;
                },
                (int v)=>{
                    return usedShouLie<=v;
                },
                (int v)=>{
                    return usedAddHp<=v;
                },
                (int v)=>{
                    return usedShouLie>=v;
                },(int v)=>{
                    return usedAddHp>=v;
                },
                (int v)=>{
                    return hpRate >= v;
                },

        };
    }
    public bool TJ1(int value)
    {
        return completeTime <= value;
    }
    public bool Tj2(int value)
    {
        return !weapUsed(value);
    }
    public bool weapUsed(int id)
    {
        // Matches by name containment, not by ID: true if any used gun's name contains the target
        // gun's name.
        var targetGun = Config.GetInfo<gun>(id.ToString());
        foreach(var wpId in useWeap)
        {
            var usedGun = Config.GetInfo<gun>(wpId.ToString());
            if (usedGun.name.Contains(targetGun.name))
                return true;
        }
        return false;

    }
    public List<WeapType> UseWeapType()
    {
        List<WeapType> weapTypes = new List<WeapType>();

        foreach (var wpId in useWeap)
        {
            var usedGun = Config.GetInfo<gun>(wpId.ToString());
            if (usedGun != null)
            {
                // Config types start at 1, so type 1 maps to WeapType value 0.
                WeapType wt = (WeapType)(usedGun.type - 1);
                weapTypes.Add(wt);
            }
        }
        return weapTypes;
            
    }
    /// <summary>
    /// 只使用id代表的武器
    /// </summary>
    public bool UsedOnly(int id)
    {
        var targetGun = Config.GetInfo<gun>(id.ToString());
        // Also true when no weapon has been used yet; otherwise exactly one weapon, with the same
        // name, must have been used.
        return useWeap.Count == 0||
            (useWeap.Count==1&&Config.GetInfo<gun>(useWeap[0].ToString()).name==targetGun.name);
    }
    public bool Tj3(int value)
    {
        return UsedOnly(value);
    }


}
