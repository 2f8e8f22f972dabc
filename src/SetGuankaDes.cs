/*
 * Shows a level's name and its three star goals, read from row index+1 of the pass table.
 */
using UnityEngine;
using System.Collections.Generic;

public class SetGuankaDes : MonoBehaviour {
    public List<UILabel> tiaojianList;
    public UILabel guankaname;
    public int currentIndex;
    public void SetDescription(int index)
    {
        currentIndex = index;
        pass p = Config.GetInfo<pass>((index+1)+"");
        guankaname.text = p.name;
        System.Type type = p.GetType();
        for (int i=0;i<3;i++)
        {
            string descFieldName = "star" + (i + 1) + "Desc";
            //获取每个字段
            string valueFieldName = "star" + (i + 1) + "Value";
            //获取字段的值
            string strvalue = type.GetField(valueFieldName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(p).ToString();
            string strDesc = type.GetField(descFieldName).GetValue(p).ToString();
            // Each '@' in starNDesc is replaced by the value of starNValue, so "A @ B" with value
            // 30 becomes "A 30 B". tiaojianList needs at least three labels.
            tiaojianList[i].text = strDesc.Replace("@", strvalue); 
        }
    } 
}
