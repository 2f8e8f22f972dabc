/*
 * Loads JSON configuration tables from Unity Resources and caches each one by its row type. The
 * first request for a type reads the text asset at the folder path plus the type's full name,
 * parses it with LitJson into a dictionary keyed by ID, and stores it; later requests reuse that
 * object. GetTable and GetInfo both read through GetTableByDic.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
public static class Config
{
    private static readonly Dictionary<string, object> config = new Dictionary<string, object>();
    private static readonly string configFilePath = "Config/json/";
    public static List<T> GetTable<T>()
    {
        var dic = GetTableByDic<T>();
        return new List<T>(dic.Values);
    }
    /// <summary>
    /// 得到配置文件中的表
    /// </summary>
    public static Dictionary<string, T> GetTableByDic<T>()
    {
        var key = typeof(T).ToString();
        Dictionary<string, T> dataInfor = null;
        if (!config.ContainsKey(key))
        {
            dataInfor = GetConfigFile<T>(configFilePath + key);
            // Entries are never removed, so each type's file is read and parsed at most once.
            config.Add(key, dataInfor);
        }
        else
        {
            dataInfor = (Dictionary<string, T>)config[key];
        }
        return dataInfor;
    }
    /// <summary>
    /// 得到表中的某一项数据信息
    /// </summary>
    public static T GetInfo<T>(string ID) where T:class
    {
        var dataInfor = GetTableByDic<T>();
        T data;
        if (dataInfor.TryGetValue(ID, out data))
        {
            return data;
        }
        return null;
    }
    private static Dictionary<string, T> GetConfigFile<T>(string path)
    {
        string json = Resources.Load<TextAsset>(path).text;
        return JsonMapper.ToObject<Dictionary<string, T>>(json);
    }


}
