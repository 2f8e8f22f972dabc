/*
 * Keeps a registry of screen views keyed by name, shows one at a time, and records which view
 * opened each one. Views are either children present at start or are loaded from Resources under
 * View/ on first request. ShowView activates and initialises the new view, places it, and then
 * hides the previous one. It also exposes two AudioSources on the same object, one for sound
 * effects and one for music.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// viewId>prfabs name
/// </summary>
public class ViewManager : MonoBehaviour
{
    [NonSerialized]
    public Transform viewRoot;
    //音频分离
    private AudioSource[] audioList;
    //音效
    public AudioSource fVoice
    {
        get
        {
            // Index 0 is the effects source and index 1 the music source. audioList is filled in
            // Init, so this object needs at least two AudioSource components before either
            // property is used.
            return audioList[0];
        }
    }

    public void PlaySoundEffect(bool isOn)
    {
        // Passing true does nothing; this method only stops the source.
        if (!isOn)
        {
            fVoice.Stop();
        }
    }

    //音乐
    public AudioSource bVoice
    {
        get
        {
            return audioList[1];
        }
    }

    public void PlayBGM(bool isOn)
    {
        if (!isOn)
        {
            bVoice.Stop();
        }
    }


    public static ViewManager Ins;


    void Awake()
    {

        // Ins refers to the most recent ViewManager to wake; nothing here creates one on demand.
        Ins = this;
        viewRoot = transform;
    }
    /// <summary>
    /// 记录 所有生成的 子视图
    /// </summary>
    private Dictionary<string, GameObject> viewList = new Dictionary<string, GameObject>(5);
    public string viewPathName = "View";
    private Dictionary<string, GameObject> childViewList = new Dictionary<string, GameObject>(5);

    void Init()
    {
        //启动view 隐藏
        for (int i = 0; i < viewRoot.childCount; i++)
        {
            Transform child = viewRoot.GetChild(i);
            BaseView bw = child.GetComponent<BaseView>();
            if (bw != null)
            {
                // Views are keyed by GameObject name, and Dictionary.Add throws if two child views
                // share a name.
                viewList.Add(bw.name, bw.gameObject);
                bw.gameObject.SetActive(false);
            }
        }
        audioList = GetComponents<AudioSource>();
        if (PlayerDB.Ins.LoadLevelName == "VRUI")
        {
            // This runs only when the loaded level name matches, and it needs a startView child to
            // have been registered in the loop above.
            GetView<startView>().PlayMusic();
        }
    }



    void OnGUI()
    {

    }

    public string initViewName = string.Empty;
    // Use this for initialization
    void Start()
    {
        Init();
        // A non-null startView in PlayerDB overrides the value set in the inspector.
        initViewName = PlayerDB.Ins.startView == null ? initViewName : PlayerDB.Ins.startView;

        ShowView(initViewName, new ViewArgs());
    }


    /// <summary>
    /// 获取界面
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public T GetView<T>() where T : BaseView
    {
        string name = typeof(T).Name;
        if (viewList.ContainsKey(name))
        {
            // The lookup uses the type name, so the view's GameObject must be named exactly like
            // its class; otherwise the method returns null.
            return viewList[name].GetComponent<T>();
        }
        return null;
    }

    public GameObject GetCurrentView()
    {
        return currentView;
    }

    public void SetNavgate(bool state)
    {

    }


    //当前视图
    private GameObject currentView;

    /// <summary>
    /// <para>1、切换界面控制入口</para>
    /// <para>2、切换界面不适用过渡效果 </para>
    /// </summary>
    /// <typeparam name="T">要显示界面类</typeparam>
    /// <param name="args">传递参数</param>
    public void Show<T>(ViewArgs args = null, Transform node = null)
    {
        string name = typeof(T).Name;
        ShowView(name, args, node);
    }
    /// <summary>
    /// 显示视图
    /// </summary>
    /// <param name="name"></param>
    /// <param name="args"></param>
    /// <param name="root"></param>
    public void Show(string name, ViewArgs args = null, Transform root = null)
    {
        ShowView(name, args, root);
    }


    /// <summary>
    /// 切换界面控制
    /// </summary>
    /// <param name="name">界面名字</param>
    /// <param name="args">传递参数</param>
    /// <returns></returns>
    public void ShowView(string name, ViewArgs args = null, Transform root = null)
    {
        name = viewName(name);
        // Unknown names are loaded from Resources and registered by AddView. A null result means
        // no such prefab exists.
        GameObject src = viewList.ContainsKey(name) ? viewList[name] : AddView(name);

        if (src == null)
        {
            Debug.Log("没有这个UI:" + name);
            return;
        }
        BaseView bv = src.GetComponent<BaseView>();

        if (bv == null)
        {
            Debug.LogError("没有继承 baseBiew   view 基类");
            return;
        }
        bv.args = args == null ? new ViewArgs() : args;
        // sender is set before currentView changes, so it holds the previous screen that GoBack
        // returns to. It is null for the first view.
        bv.args.sender = currentView;
        bv.name = name;

        GameObject orgin = currentView;
        currentView = bv.gameObject;
        // Showing the current view again hides it first and clears orgin, so it is not hidden a
        // second time at the end and Init runs afresh.
        if (orgin == currentView) { HideOldView(orgin); orgin = null; }
        GameObject target = ShowNewView(bv.gameObject);
        if (root)
        {
            target.transform.parent = root;
        }
        else
        {
            if (PlayerControl.Ins)
            {
                // Without a root, the whole view root is moved to the player's tip UI node, rather
                // than the view alone.
                viewRoot.transform.position = PlayerControl.Ins.tipuiNode.position;
                viewRoot.transform.rotation = PlayerControl.Ins.tipuiNode.rotation;
            }
        }
        target.transform.localRotation = Quaternion.identity;
        target.transform.localPosition = Vector3.zero;
        // The old view is hidden only after the new one has been initialised, so the new view's
        // Init runs before the old view's Hide.
        HideOldView(orgin);
    }
    //显示新视图
    GameObject ShowNewView(GameObject dst)
    {
        BaseView bv = dst.GetComponent<BaseView>();
        bv.gameObject.SetActive(true);
        bv.Pretreatment();
        bv.Init();
        Navigate nav = bv.GetComponent<Navigate>();
        if (nav)
        {
            nav.enabled = true;
        }
        return dst;
    }

    //隐藏旧的视图
    GameObject HideOldView(GameObject target)
    {
        if (target)
        {
            BaseView bv = target.GetComponent<BaseView>();
            bv.Hide();
            bv.ReturnComplete();
            bv.gameObject.SetActive(false);
            return bv.gameObject;
        }
        return null;
    }

    public GameObject AddView(string name)
    {
        name = viewName(name);
        // For the name "Shop", the prefab is loaded from Resources path View/Shop and placed under
        // viewRoot.
        GameObject obj = UIUtil.AddChildFromRes(viewPathName + "/" + name, viewRoot);

        if (obj)
        {
            obj.name = name;
            // Registration uses Add, so a name already in viewList would throw. ShowView calls
            // this only for names that are not yet present.
            viewList.Add(name, obj);
        }

        return obj;
    }
    public string viewName(string name)
    {
        return name;
    }


    void Update()
    {


    }
}
