/*
 * Shows the 3D weapon models. Init hides every model, then activates the model named after each
 * stored gun if that gun is equipped. Every stored gun needs a model of the same name.
 */
using UnityEngine;
using System.Collections.Generic;
public class WeapModelSelect : MonoBehaviour {
    private List<GunStore> holdgun;
    public List<GameObject> gunModels;
	// Use this for initialization
	void Start () {
        Init();
	}
    public void Init()
    {

        holdgun = PlayerDB.Ins.GetweapSotreList();
        for (int i=0;i< gunModels.Count;i++)
        {
            gunModels[i].SetActive(false);
        }
        for (int i=0;i< holdgun.Count;i++)
        {
            gunModels.Find(m => (m.name == holdgun[i].gun.name)).SetActive(holdgun[i].eqump);
        }
    }
	// Update is called once per frame
	void Update () {
	
	}
}
