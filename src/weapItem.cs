/*
 * Fills one weapon list row from a gun record and forwards its button actions to the gun view. Set
 * first searches the player's stored weapons for an entry matching the given gun, then shows
 * either that stored gun's data or the given gun marked as not obtained. It also toggles the equip
 * and unequip markers. weapID keeps the shown gun's ID, so the gun view can tell which row called
 * UpGradeClick or Equipment.
 */
using UnityEngine;


public class weapItem : MonoBehaviour {
    public int weapID;
    public UILabel level;
    public GameObject notGet;
    public GameObject equp;
    public GameObject unequp;
    public UILabel startNum;
    public UILabel gunName;
    public UI2DSprite gunIcon;
    public GameObject upGrage;

    public void Set(gun g) {

        var storedGun = PlayerDB.Ins.GetweapSotreList().Find(i=> {
            if(i.weapID == g.ID) {
                return true;
            }
            // Matching also works across upgrade levels: the stored ID minus its grade plus one
            // gives the base entry. For example, weapID 1005 at grade 3 gives key "1003". That
            // config entry must have the same name as g.
            int weapIndex = i.weapID - i.gun.grade + 1;
            var baseGun = Config.GetInfo<gun>(weapIndex + "");
            if(baseGun == null) {
                return false;
            }
            return baseGun.name == g.name;
        });

        g = storedGun != null ? storedGun.gun : g;
        // Without a stored entry, the not-obtained cover shows, and the upgrade and unequip
        // colliders ignore clicks.
        notGet.SetActive(storedGun==null);
        upGrage.GetComponent<BoxCollider>().enabled = storedGun != null;
        unequp.GetComponent<BoxCollider>().enabled = storedGun != null;

        var equipped = (storedGun!=null && storedGun.eqump);

        weapID = g.ID;
        if(equipped) {
            equp.SetActive(true);
            // An equipped row calls the gun view's Equipment on every Set, not only on click.
            Equipment();
        } else {
            equp.SetActive(false);
        }
        unequp.SetActive(!equipped);

        level.text = "lv." + g.grade;
        gunName.text = g.name ;


        startNum.text = g.star + "";
        gunIcon.sprite2D = FPSUtil.GetSprite<Sprite>(g.fileName + "", ResType.gunIcon);
        gunIcon.MakePixelPerfect();
    }

    public void UpGradeClick() {
        var view = ViewManager.Ins.GetView<gunView>();
        view.WeapUpgrad(this);

    }

    public void Equipment() {
        var view = ViewManager.Ins.GetView<gunView>();
        view.Equipment(this);
    }
}
