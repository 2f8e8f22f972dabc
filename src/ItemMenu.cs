/*
 * Fills the item shop panel. On every enable it reads the shop table and keeps the rows whose
 * classes is 1 and whose shopNum is not 50. It then initialises each slot and the Notation panel,
 * gives slot i row i, and shows the first row in the panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemMenu : MonoBehaviour {

    public GameObject[] itemPre;
    private List<shop> shopRows;
    private List<shop> itemRows;
    public GameObject notation;
    public void OnEnable()
    {
        shopRows = Config.GetTable<shop>();
        itemRows = shopRows.FindAll(i => (i.classes == 1 && i.shopNum != 50));
        if (itemRows == null)
        {
            Debug.LogError("载入item数据出错");
        }
        Init();
        LoadData();
        // Init has already run, so Notation's labels exist. This line needs at least one matching
        // row, and itemPre must have a slot for every match.
        notation.GetComponent<Notation>().SetData(itemRows[0]);
    }
    private void Init()
    {
        for (int i = 0; i < itemRows.Count; i++)
        {
            itemPre[i].GetComponent<SetItemData>().Init();
        }
        notation.GetComponent<Notation>().Init();
    }
    private void LoadData()
    {
        for (int i = 0; i < itemRows.Count; i++)
        {
            itemPre[i].GetComponent<SetItemData>().SetData(itemRows[i]);
        }
    }

}
