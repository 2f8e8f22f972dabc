/*
 * On each enable, gives every child's HotItemPrice the shop row at the same index among rows with
 * quick 3. There must be at least as many such rows as children.
 */
using UnityEngine;
using System.Collections.Generic;

public class shouleiView : MonoBehaviour
{
    void OnEnable()
    {
        List<shop> shopList = Config.GetTable<shop>().FindAll(s => s.quick == 3);
        int count = transform.childCount;
        for (int i = 0; i < count; i++)
        {
            HotItemPrice priceTxt = transform.GetChild(i).GetComponent<HotItemPrice>();
            priceTxt.SetData(shopList[i]);
        }
    }
}
