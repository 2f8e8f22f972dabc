/*
 * Builds the item shop page from shop rows with classes 1. It places six items per page table
 * cloned from `table`, and names the pages "1", "2" and so on so their sort order stays numeric.
 * Every item's buy button is also registered with the current view's Navigate in rows of three.
 * These rows are kept in navRow so OnEnable can register them again.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
public class ItemLoad : MonoBehaviour {
	public GameObject table;
	public GameObject itempre;
	public UIGrid grid;

	private List<ListWrapper> navRow = new List<ListWrapper>();

	void Start () {
		StartCoroutine(LoadData());
	}
	
	void Update () {
	
	}
	//排序 表面滑动动画
	static int SortByIndex(Transform a, Transform b) { return int.Parse(a.name) - int.Parse(b.name); }
	//载入数据 
	IEnumerator LoadData(){
		var goodsList = Config.GetTable<shop>();
		var itemRows = goodsList.FindAll(a => a.classes == 1);
		if (itemRows == null)
		{
			Debug.LogError("载入item数据出错");
		}
		else
		{
			List<shop> pageItems = new List<shop>(6);
			int pageNumber = 0;//计算排序
			for (int i = 0; i < itemRows.Count; ++i)
			{
				pageItems.Add(itemRows[i]);
				// The second condition flushes the last partial page; 14 items give pages of 6, 6
				// and 2.
				if (pageItems.Count >= 6 || i==itemRows.Count-1) 
				{
					var tableclon = Instantiate(table);
					tableclon.SetActive(true);
					pageNumber++;
					tableclon.name = pageNumber + "";
					tableclon.transform.parent = this.grid.transform;
					tableclon.transform.localPosition = Vector3.zero;
					tableclon.transform.localScale = Vector3.one;
					UIGrid tab = tableclon.transform.GetChild(0).GetComponent<UIGrid>();
					tab.onCustomSort = SortByIndex;
					CreateTable(tab,pageItems);
					pageItems.Clear();
					tab.repositionNow=true;
					// Waits 0.1 s between pages before the outer grid is repositioned and shown.
					yield return new WaitForSeconds(0.1f);
				}	
			}
		}
		grid.repositionNow =true;
		yield return new WaitForSeconds(0.1f);
		grid.gameObject.SetActive(true);
	}
	public void OnEnable()
	{
		// Replaces whatever rows Navigate holds with this page's saved rows, but only after
		// LoadData has built some.
		if(navRow.Count>0)
		{
			var navigate=ViewManager.Ins.GetCurrentView().GetComponent<Navigate>();
			navigate.RemoveRows();
			navigate.AddRange(navRow);
		}
	}

	public void CreateTable(UIGrid table, IEnumerable<shop> items)
	{
		ListWrapper row = null;
		Navigate nav=ViewManager.Ins.GetCurrentView().GetComponent<Navigate>();
		int i=0;
		foreach(var item in items)
		{
			GameObject itemObj = Instantiate(this.itempre);
			itemObj.transform.parent = table.transform;
			itemObj.transform.localPosition = Vector3.zero;
			itemObj.transform.localScale = Vector3.one;
			itemObj.SetActive(true); 
			var ip = itemObj.GetComponent<ItemPrice>(); 
			ip.Set(item);
			// i restarts for each table, so a six-item page always forms two rows of three;
			// buttons go into the row opened at every third item.
			if (i % 3 == 0)
			{
				row = new ListWrapper { cells = new List<GameObject>() };
				nav.AddRow(row);
				navRow.Add(row);
			}
			  row.cells.Add(ip.buyBtn);
			i++;
        }
	 
	}
}
