// 使用 XML序列化对象
using System.Xml.Serialization;
using System.IO;
using System.Xml;

public class XMLTookit
{
    /// <summary>
    /// Readers built with these settings reject any DTD with an exception and resolve no external
    /// resources.
    /// </summary>
    static XmlReaderSettings SafeSettings()
    {
        XmlReaderSettings settings = new XmlReaderSettings();
        settings.DtdProcessing = DtdProcessing.Prohibit;
        settings.XmlResolver = null;
        return settings;
    }

    //解析获取ｘｍｌ转换成。对象类
    public static T Serialization<T>(string path)
    {
        // Reads from a file path or URI and casts the result to T. Malformed XML makes Deserialize
        // throw.
        XmlSerializer ser = new XmlSerializer(typeof(T));
        using (XmlReader xmlReader = XmlReader.Create(path, SafeSettings()))
        {
            return (T)ser.Deserialize(xmlReader);
        }
    }
    public static T SerializationFromXML<T>(string xml)
    {
        // Works like Serialization, but parses an XML string held in memory instead of reading a
        // file.
        using (StringReader stringReader = new StringReader(xml))
        {
            XmlSerializer xmlFormatter = new XmlSerializer(typeof(T));

            using (XmlReader safeReader = XmlReader.Create(stringReader, SafeSettings()))
            {
                return (T)xmlFormatter.Deserialize(safeReader);
            }
        }
    }
}
