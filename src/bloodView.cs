/*
 * Quick-item prices: on enable, child i gets the i-th shop row whose quick is 1, so there must be
 * at least as many such rows as children.
 */
using UnityEngine;
using System.Collections.Generic;

public class bloodView : MonoBehaviour {
    void OnEnable()
    {
        List<shop> temlist = Config.GetTable<shop>().FindAll(s => (s.quick == 1));
        int childcount = transform.childCount;
        for (int i = 0; i < childcount; i++)
        {
            HotItemPrice price = transform.GetChild(i).GetComponent<HotItemPrice>();
            price.SetData(temlist[i]);
        }
    }

}
