/*
 * Keeps reusable GameObjects in per-name stacks and hands them out for effects, enemies and HUD
 * text. GetPoolObj pops a stacked instance. When that stack is empty, it instantiates the
 * same-named prefab from resList and tags it with a DBField holding the name. Collect later reads
 * that tag to push the object back onto the same stack. Create places objects in local space and
 * CreateEnemy in world space. Awake publishes the instance through ins, and OnEnable must copy the
 * prefab lists from RES before any creation call.
 */
using UnityEngine;
using System.Collections.Generic;

public class MemPool : MonoBehaviour
{
    public enum PoolType
    {
        zom,
        zomdog,
        zomfat,
        zomfly,
        shellcase,
        blood01,
        blood02,
        dimian01,
        HUD,
        zomRagDoll,
        zomflyRagDoll,
        bloodEffect_mon,
        bloodEffect_mon1,
    }

    public static MemPool ins;

    /// <summary>
    /// 会重复利用的对象池
    /// </summary>
    private Dictionary<string, Stack<GameObject>> pool = new Dictionary<string, Stack<GameObject>>();

    /// <summary>
    /// 资源对象
    /// </summary>
    [System.NonSerialized]
    public List<GameObject> resList;

    /// <summary>
    /// 布娃娃资源
    /// </summary>
    public List<GameObject> ragdollList;

    /// <summary>
    /// 怪物资源
    /// </summary>
    public List<GameObject> monsterList;

    private void Awake()
    {
        // Single static access point; a later MemPool's Awake replaces it.
        ins = this;
    }

    private void OnEnable()
    {
        // The lists are re-read on every enable, so they follow whatever RES holds at that moment.
        RES res = RES.GetRes();
        monsterList = res.monsterList;
        ragdollList = res.ragdollList;
        resList = res.resList;
    }

    /// <summary>
    /// 获取一个栈
    /// </summary>
    /// <returns>The pool.</returns>
    /// <param name="objName">Object name.</param>
    Stack<GameObject> GetPool(string objName)
    {
        // Stacks are made lazily, so asking for an unknown name still leaves an empty stack
        // behind.
        if (!pool.ContainsKey(objName))
            pool.Add(objName, new Stack<GameObject>());
        return pool[objName];
    }

    /// <summary>
    /// 取出一个栈里面的物体
    /// </summary>
    /// <returns>The pool object.</returns>
    /// <param name="objName">Object name.</param>
    public GameObject GetPoolObj(string objName)
    {
        GameObject go = null;
        Stack<GameObject> pool = GetPool(objName);
        if (pool.Count > 0)
        {
            go = pool.Pop();
        }
        else
        {
            // Matching is by exact prefab name; List.Find yields null when nothing matches, which
            // triggers the error below.
            GameObject prefab = resList.Find(i => i.name == objName);
            if (!prefab)
            {
                Debug.LogError("对象池中没有这个物体：" + objName);
                return null;
            }
            go = Instantiate(prefab);
            // This tag is the only link back to the pool; without it Collect ignores the object.
            DBField db = go.AddComponent<DBField>();
            db.type = objName;
        }
        return go;
    }

    /// <summary>
    /// 通用资源生成函数
    /// </summary>
    /// <returns>The create.</returns>
    /// <param name="name">Name.</param>
    /// <param name="pos">Position.</param>
    /// <param name="rot">Rot.</param>
    /// <param name="scal">Scal.</param>
    /// <param name="parentNode">Parent node.</param>
    public GameObject Create(string name, Vector3 pos, Quaternion rot, Vector3 scal, Transform parentNode = null)
    {
        GameObject obj = GetPoolObj(name);
        if (obj)
        {
            if (parentNode)
            {
                // With no parent argument the object keeps whatever parent it had when collected,
                // so pos, rot and scal apply relative to that parent.
                obj.transform.parent = parentNode;
            }

            obj.transform.localPosition = pos;
            obj.transform.localRotation = rot;
            obj.transform.localScale = scal;
            obj.SetActive(true);
        }
        return obj;
    }

    /// <summary>
    /// 对象池只生成怪物
    /// </summary>
    /// <returns>The monster.</returns>
    public GameObject CreateMonster(string name)
    {
        // Returns the prefab itself from monsterList, not an instance, and does not touch the
        // pool; null when no name matches.
        return monsterList.Find(i => i.name == name);
    }

    /// <summary>
    /// 对象池只生成布娃娃类型
    /// </summary>
    /// <returns>The ragdoll.</returns>
    public GameObject CreateRagdoll(string name)
    {
        // Same as CreateMonster, but searches ragdollList.
        return ragdollList.Find(i => i.name == name);
    }

    /// <summary>
    /// 有位置朝向父物体的创建
    /// </summary>
    /// <returns>The bullet.</returns>
    /// <param name="type">Type.</param>
    /// <param name="parentNode">Parent node.</param>
    public GameObject CreateEnemy(PoolType type, Transform parentNode = null)
    {
        // Spawns at world position (1,1,1) with no rotation; placement is left to the caller.
        return CreateEnemy(Vector3.one, Quaternion.identity, type, parentNode);
    }

    /// <summary>
    /// 有位置朝向父物体的创建
    /// </summary>
    /// <returns>The bullet.</returns>
    /// <param name="type">Type.</param>
    /// <param name="pos">Position.</param>
    /// <param name="rot">Rot.</param>
    /// <param name="parentNode">Parent node.</param>
    public GameObject CreateEnemy(Vector3 pos, Quaternion rot, PoolType type, Transform parentNode = null)
    {
        string name = type.ToString();
        // zomfly is the only type whose pool key differs from its enum name; the object is renamed
        // to the enum name below, while its DBField keeps the pool key.
        if (type == PoolType.zomfly)
        {
            name = "feijiangshi";
        }

        GameObject obj = GetPoolObj(name);
        if (obj)
        {
            if (parentNode != null)
            {
                obj.transform.parent = parentNode;
            }
            obj.name = type.ToString();
            obj.transform.position = pos;
            obj.transform.rotation = rot;
            obj.SetActive(true);
        }
        return obj;
    }

    /// <summary>
    /// 回收物体
    /// </summary>
    /// <param name="go">Go.</param>
    public void Collect(GameObject go)
    {
        // Objects not made by GetPoolObj have no DBField and stay untouched and active.
        DBField db = go.GetComponent<DBField>();
        if (db)
        {
            go.SetActive(false);
            GetPool(db.type).Push(go);
        }
    }

    /// <summary>
    /// 销毁物体，不重用
    /// </summary>
    /// <param name="go">Go.</param>
    /// <param name="delay">Delay.</param>
    public void CollectAndDestory(GameObject go, float delay = 0)
    {
        // Delays up to 0.001 s count as immediate.
        if (delay <= 0.001f)
        {
            Destroy(go);
            // Runs after Destroy so the destroyed object's assets can count as unused.
            Resources.UnloadUnusedAssets();
        }
        else
        {
            Destroy(go, delay);
            // The extra 0.1 s schedules the unload after the delayed Destroy has run.
            Invoke("UnAsset", delay + 0.1f);
        }
    }


    void UnAsset()
    {
        Resources.UnloadUnusedAssets();
    }
}
