/*
 * Builds HTTP requests against a base address stored in PlayerPrefs and runs them as coroutines on
 * a lazily created NetServer object. GetNetParam turns an object's public properties into a query
 * string or a WWWForm, and NetConnection sends the request. The Get*FromNet wrappers take text,
 * bytes, a saved file or an AssetBundle from the finished request, and route errors to an optional
 * callback.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System.Reflection;
using System;

public class NetInterface
{
    /// <summary>
    /// The default applies only when no webAddr key is saved. The address needs a trailing slash
    /// because interface names are appended to it directly.
    /// </summary>
    public static string webAddr { get { return PlayerPrefs.GetString("webAddr", "http://203.0.113.10:81/"); } }

    public const string GetARConfig = "image";
    public const string GetMarker = "getmarker";
    public const string Getmodel = "getmodel";
}

public class NetConfig
{
}

public class NetServer : MonoBehaviour
{
    static NetServer ins;

    public static NetServer Ins
    {
        get
        {
            if (ins == null)
            {

                GameObject obj = new GameObject() { name = "netServer" };
                ins = obj.AddComponent<NetServer>();
                return ins;
            }
            return ins;
        }
    }


    /// <summary>
    /// Properties are read by reflection. A null value becomes an empty string through the +
    /// string.Empty concatenation.
    /// </summary>
    public static NetParam GetNetParam(object obj, Method method = Method.get)
    {
        PropertyInfo[] infos = obj.GetType().GetProperties();

        NetParam para = new NetParam();
        for (int i = 0; i < infos.Length; i++)
        {
            PropertyInfo info = infos[i];
            // A form is created in post mode or for any byte[] property, and NetConnection sends a
            // POST whenever a form exists. A byte[] property therefore turns a get request into a
            // POST whose other fields stay in the query string.
            if (method == Method.post || info.PropertyType == typeof(byte[]))
            {
                para.form = para.form == null ? new WWWForm() : para.form;
            }
            if (info.PropertyType == typeof(byte[]))
            {
                para.form.AddBinaryData(info.Name, (byte[])info.GetValue(obj, null));
            }
            else if (method == Method.post)
            {
                para.form.AddField(info.Name, info.GetValue(obj, null) + string.Empty);
            }
            else
            {
                // For an object with Id 5 and Name "a b" in get mode, this builds
                // "Id=5&Name=a%20b&", and the trailing & is trimmed below.
                para.para += info.Name + "=" + Uri.EscapeDataString(info.GetValue(obj, null) + string.Empty) + "&";
            }
        }
        if (!string.IsNullOrEmpty(para.para))
            para.para = para.para.TrimEnd('&');
        return para;
    }

    public void GetTextFromNet(string netInterface, NetParam para, Action<string> complete, Action<string> error = null)
    {
        StartCoroutine(NetConnection(netInterface, para, (www) =>
        {
            if (www.isDone && string.IsNullOrEmpty(www.error))
            {
                if (complete != null)
                    complete(www.text);
            }
            else
            {
                Debug.LogError(www.error);
                if (error != null)
                    error(www.error);
            }
        }));
    }
    public void GetByteFromNet(string netInterface, NetParam para, Action<byte[]> complete, Action<string> error = null)
    {
        StartCoroutine(NetConnection(netInterface, para, (www) =>
        {
            if (www.isDone && string.IsNullOrEmpty(www.error))
            {
                if (complete != null)
                    complete(www.bytes);
            }
            else
            {
                Debug.LogError(www.error);
                if (error != null)
                    error(www.error);
            }
        }));
    }
    public void GetFileFromNet(string netInterface, string fileName, NetParam para, Action<string> complete, Action<string> error = null)
    {
        StartCoroutine(NetConnection(netInterface, para, (www) =>
        {
            // Unlike the other wrappers, this one checks only error, not isDone, before it writes
            // the file.
            if (!string.IsNullOrEmpty(www.error))
            {
                if (error != null)
                    error(www.error);
                return;
            }
            // The file is saved as persistentDataPath/interface/fileName, creating the folder
            // first and overwriting any existing file. The full path is passed to complete.
            string lueleuStoragefPath = Application.persistentDataPath + "/" + netInterface + "/" + fileName;
            Directory.CreateDirectory(Path.GetDirectoryName(lueleuStoragefPath));
            File.WriteAllBytes(lueleuStoragefPath, www.bytes);
            if (complete != null)
                complete(lueleuStoragefPath);

        }));
    }
    public void GetAssetFromNet(string netInterface, NetParam para, Action<AssetBundle> complete, Action<string> error = null)
    {
        StartCoroutine(NetConnection(netInterface, para, (www) =>
        {
            if (www.isDone && string.IsNullOrEmpty(www.error))
            {
                if (complete != null)
                {
                    complete(www.assetBundle);
                }
            }
            else
            {
                //标记网上资源无效
                Debug.LogError(www.error);
                if (error != null)
                    error(www.error);
            }
        }));
    }

    public IEnumerator NetConnection(string netInterface, NetParam para, Action<WWW> complete)
    {
        string url = NetInterface.webAddr + netInterface;
        // para must not be null, since its fields are read here.
        if (!string.IsNullOrEmpty(para.para))
        {
            url += "?" + para.para;
        }
        WWW www = (para.form == null) ? new WWW(url) : new WWW(url, para.form);
        // Yielding the WWW suspends the coroutine until the request has finished.
        yield return www;

        if (complete != null)
        {
            complete(www);
        }
        // The request is disposed straight after the callback, so callbacks must take text, bytes
        // or the bundle before they return.
        www.Dispose();
    }

    public class NetParam
    {
        public string para;
        public WWWForm form;
    }


    public enum Method
    {
        post = 0,
        get = 1
    }
}
