/*
 * Loads XML config tables into typed arrays by reflection. ReadXmlConfigs picks the file from
 * streaming assets or persistent data, loads it, and hands each child of the def root to
 * ReadXmlNode. ReadXmlNode creates an instance and fills every member tagged with XmlNodeAttribute
 * through GetFieldValue, recursing for nested objects and object arrays. A type that exposes
 * GetExtendType can be rebuilt as a subclass with extra members. GetDefaultValue supplies values
 * for absent entries, and ToSimpleXmlNode writes an object back as one attribute-style element.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Xml;
using UnityEngine;
using UnityEngine.Networking;

public class XmlConfigReader
{
    /// <summary>
    /// Reads &lt;streamingAssetsPath&gt;/xml/&lt;xmlName&gt;.xml, the read-only tables.
    /// </summary>
    public static T[] ReadXmlConfigs<T>(string xmlName)
    {
        return ReadXmlConfigs<T>("xml", xmlName, false);
    }
    /// <summary>
    /// path is a subfolder and xmlName is the file name without .xml; readwrite chooses
    /// persistentDataPath over streamingAssetsPath.
    /// </summary>
    public static T[] ReadXmlConfigs<T>(string path, string xmlName, bool readwrite)
    {
        try
        {
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external resources that the XML refers to, such as DTDs or
            // entities, are not fetched.
            xmlDoc.XmlResolver = null;

            var xmlReaderSetting = new XmlReaderSettings();
            xmlReaderSetting.IgnoreComments = true;
            if (readwrite)
            {
                // Writable files live in persistentDataPath on every platform, where RecordManager
                // writes them.
                if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    using XmlReader reader = XmlReader.Create(Application.persistentDataPath + "/" + path + "/" + xmlName + ".xml", xmlReaderSetting);
                    xmlDoc.Load(reader);
                }
                else
                {
                    using XmlReader reader = XmlReader.Create(Application.persistentDataPath + "/" + path + "/" + xmlName + ".xml", xmlReaderSetting);
                    xmlDoc.Load(reader);
                }
            }
            else
            {
                // On Android, streaming assets sit inside the compressed package, where file APIs
                // can't open them, so the file is fetched with UnityWebRequest.
                if (Application.platform == RuntimePlatform.Android)
                {
                    using var request = UnityWebRequest.Get(Application.streamingAssetsPath + "/" + path + "/" + xmlName + ".xml");
                    request.SendWebRequest();
                    // Spins until the request completes, so the whole read stays synchronous and
                    // blocks the calling thread.
                    while (true)
                    {   
                        if (request.isDone)
                            break;
                    }
                    // LoadXml does not use xmlReaderSetting, so comments survive on this path.
                    xmlDoc.LoadXml(request.downloadHandler.text);
                }
                else
                {
                    using XmlReader reader = XmlReader.Create(Application.streamingAssetsPath + "/" + path + "/" + xmlName + ".xml", xmlReaderSetting);
                    xmlDoc.Load(reader);
                }
            }
            // Root element must be "def"; each child becomes one T. Any error is logged and
            // returns null, not an empty array.
            var root = xmlDoc.SelectSingleNode("def");
            var nodes = root.ChildNodes;

            var list = new List<T>();
            var type = typeof(T);
            foreach (XmlNode node in nodes)
            {
                // Needed for the Android path, whose comments were not stripped, because
                // ReadXmlNode casts each node to an element.
                if (node.NodeType == XmlNodeType.Comment)
                    continue;
                // ReadXmlNode may return a subclass of T chosen by GetExtendType; the cast accepts
                // it, so the array can mix subclasses.
                var t = (T)ReadXmlNode(type, node);
                if (t != null)
                    list.Add(t);
            }

            return list.ToArray();
        }
        catch(Exception e)
        {
            Debug.Log(e);
            return null;
        }
    }

    /// <summary>
    /// Needs a parameterless constructor. Each tagged member is read from the element's attribute
    /// of the same name when there is one, otherwise from the first child element of that name: for
    /// &lt;unit chapter="1"&gt;&lt;section&gt;2&lt;/section&gt;&lt;/unit&gt;, chapter comes from
    /// the attribute and section from the child.
    /// </summary>
    public static object ReadXmlNode(Type type, XmlNode node)
    {
        var obj = type.Assembly.CreateInstance(type.FullName);
        XmlElement ele = (XmlElement)node;
        // Tags on auto-properties are not on their backing fields, so config members tagged as
        // properties are filled only by the property loop below.
        var fields = type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        foreach (var item in fields)
        {
            var attr = item.GetCustomAttribute<XmlNodeAttribute>();
            if (attr == null)
                continue;
            object value;
            if (ele.HasAttribute(attr.NodeName))
            {
                value = GetFieldValue(item.FieldType, ele.GetAttributeNode(attr.NodeName));
            }
            else
            {
                value = GetFieldValue(item.FieldType, node.SelectSingleNode(attr.NodeName));
            }
            
            item.SetValue(obj, value);
        }

        // Private setters are still called through reflection; a tagged property with no setter
        // throws, and ReadXmlConfigs then returns null for the whole file.
        var props = type.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        foreach (var item in props)
        {
            var attr = item.GetCustomAttribute<XmlNodeAttribute>();
            if (attr == null)
                continue;
            object value;
            if (ele.HasAttribute(attr.NodeName))
            {
                value = GetFieldValue(item.PropertyType, ele.GetAttributeNode(attr.NodeName));
            }
            else
            {
                value = GetFieldValue(item.PropertyType, node.SelectSingleNode(attr.NodeName));
            }
            
            item.SetValue(obj, value);
        }

        // 额外注入非必要扩展参数
        var getExtendType = type.GetMethod("GetExtendType");
        if (getExtendType != null)
        {
            Type extendType = (Type)getExtendType.Invoke(obj, null);
            if (extendType!=null)
            {
                // The base values already read are copied onto a new subclass instance, so only
                // the subclass's own members are read below; if the copy fails, the base object is
                // returned.
                var childObj = CommonTools.CopyFromParentToChild(extendType, obj);
                if (childObj != null)
                {
                    // DeclaredOnly limits this to the members the subclass adds, so base members
                    // are not parsed twice.
                    var child_fields = extendType.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                    foreach (var item in child_fields)
                    {
                        var attr = item.GetCustomAttribute<XmlNodeAttribute>();
                        if (attr == null)
                            continue;
                        object value;
                        if (ele.HasAttribute(attr.NodeName))
                        {
                            value = GetFieldValue(item.FieldType, ele.GetAttributeNode(attr.NodeName));
                        }
                        else
                        {
                            value = GetFieldValue(item.FieldType, node.SelectSingleNode(attr.NodeName));
                        }

                        item.SetValue(childObj, value);
                    }

                    // 额外注入非必要扩展参数
                    var child_props = extendType.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                    foreach (var item in child_props)
                    {
                        var attr = item.GetCustomAttribute<XmlNodeAttribute>();
                        if (attr == null)
                            continue;
                        object value;
                        if (ele.HasAttribute(attr.NodeName))
                        {
                            value = GetFieldValue(item.PropertyType, ele.GetAttributeNode(attr.NodeName));
                        }
                        else
                        {
                            value = GetFieldValue(item.PropertyType, node.SelectSingleNode(attr.NodeName));
                        }

                        item.SetValue(childObj, value);
                    }
                    // The subclass instance replaces the base object as the result.
                    return childObj;
                }
            }
        }

        return obj;
    }
    /// <summary>
    /// Missing, or empty with no child elements, gives the type default. Whole numbers parse with
    /// the current culture, decimals with the invariant culture so "1.5" reads the same everywhere.
    /// </summary>
    static object GetFieldValue(Type fieldType, XmlNode node)
    {
        // An attribute node's InnerText is its value and it has no child elements, so an empty
        // attribute gives the default. An empty element that has child elements, such as a list of
        // attribute-only items, goes on to be parsed.
        if (node == null || node.InnerText == null || (node.InnerText == "" && node.SelectSingleNode("*") == null))
            return GetDefaultValue(fieldType);
        if (fieldType == typeof(int))
        {
            // Malformed text makes Parse throw, which ReadXmlConfigs catches, returning null for
            // the whole file.
            return int.Parse(node.InnerText);
        }
        else if (fieldType == typeof(float))
        {
            return float.Parse(node.InnerText, CultureInfo.InvariantCulture);
        }
        else if (fieldType == typeof(long))
        {
            return long.Parse(node.InnerText);
        }
        else if (fieldType == typeof(double))
        {
            return double.Parse(node.InnerText, CultureInfo.InvariantCulture);
        }
        else if (fieldType == typeof(byte))
        {
            return byte.Parse(node.InnerText);
        }
        else if (fieldType == typeof(short))
        {
            return short.Parse(node.InnerText);
        }
        else if (fieldType == typeof(int[]))
        {
            // "3, 5,8" gives [3,5,8]: integer parsing allows spaces around each piece, but an
            // empty piece, such as one left by a trailing comma, throws.
            var strs = node.InnerText.Split(',');
            var val = new int[strs.Length];
            for (int i = 0; i < strs.Length; i++)
            {
                val[i] = int.Parse(strs[i]);
            }
            return val;
        }
        else if (fieldType == typeof(float[]))
        {
            var strs = node.InnerText.Split(',');
            var val = new float[strs.Length];
            for (int i = 0; i < strs.Length; i++)
            {
                val[i] = float.Parse(strs[i], CultureInfo.InvariantCulture);
            }
            return val;
        }
        else if (fieldType == typeof(long[]))
        {
            var strs = node.InnerText.Split(',');
            var val = new long[strs.Length];
            for (int i = 0; i < strs.Length; i++)
            {
                val[i] = long.Parse(strs[i]);
            }
            return val;
        }
        else if (fieldType == typeof(double[]))
        {
            var strs = node.InnerText.Split(',');
            var val = new double[strs.Length];
            for (int i = 0; i < strs.Length; i++)
            {
                val[i] = double.Parse(strs[i], CultureInfo.InvariantCulture);
            }
            return val;
        }
        else if (fieldType == typeof(byte[]))
        {
            var strs = node.InnerText.Split(',');
            var val = new byte[strs.Length];
            for (int i = 0; i < strs.Length; i++)
            {
                val[i] = byte.Parse(strs[i]);
            }
            return val;
        }
        else if (fieldType == typeof(short[]))
        {
            var strs = node.InnerText.Split(',');
            var val = new short[strs.Length];
            for (int i = 0; i < strs.Length; i++)
            {
                val[i] = short.Parse(strs[i]);
            }
            return val;
        }
        else if (fieldType == typeof(string))
        {
            // Strings are returned as they are, without trimming.
            return node.InnerText;
        }
        else if (fieldType.IsArray)
        {
            // Each child node is read as the element type. The array has one slot per child, but i
            // advances only for non-null results, so with three children and a null middle result
            // the array is [a, c, null].
            var nodes = node.ChildNodes;
            var arr = Array.CreateInstance(fieldType.GetElementType(), nodes.Count);
            int i = 0;
            foreach (XmlNode n in nodes)
            {
                var v = ReadXmlNode(fieldType.GetElementType(), n);
                if (v != null)
                {
                    arr.SetValue(v, i);
                    i++;
                }
            }
            return arr;
        }
        else
            return ReadXmlNode(fieldType, node);
    }

    /// <summary>
    /// Arrays default to empty, strings to "", numbers to zero and any other type to null, so a
    /// missing tagged array is never null after reading.
    /// </summary>
    public static object GetDefaultValue(Type fieldType)
    {
        if (fieldType == typeof(int))
        {
            return 0;
        }
        else if (fieldType == typeof(float))
        {
            return 0f;
        }
        else if (fieldType == typeof(long))
        {
            return (long)0;
        }
        else if (fieldType == typeof(double))
        {
            return (double)0;
        }
        else if (fieldType == typeof(byte))
        {
            return (byte)0;
        }
        else if (fieldType == typeof(short))
        {
            return (short)0;
        }
        else if (fieldType == typeof(int[]))
        {
            return new int[0];
        }
        else if (fieldType == typeof(float[]))
        {
            return new float[0];
        }
        else if (fieldType == typeof(long[]))
        {
            return new long[0];
        }
        else if (fieldType == typeof(double[]))
        {
            return new double[0];
        }
        else if (fieldType == typeof(byte[]))
        {
            return new byte[0];
        }
        else if (fieldType == typeof(short[]))
        {
            return new short[0];
        }
        else if (fieldType == typeof(string))
        {
            return "";
        }
        else if (fieldType.IsArray)
        {
            return Array.CreateInstance(fieldType.GetElementType(), 0);
        }
        else
            return null;
    }

    /// <summary>
    /// Writes one self-closing unit element with every tagged member as an attribute, in the
    /// invariant culture as the reader parses decimals. Values are not escaped, and a null member
    /// is written empty.
    /// </summary>
    public static string ToSimpleXmlNode<T>(T value)
    {
        // A FoodConfig comes out in the form <unit ID="1" cookTime="5" burntTime="8" score="10"/>,
        // with attribute order following reflection order; because ReadXmlNode prefers attributes,
        // scalar members read back the same way.
        StringBuilder sb = new StringBuilder();
        sb.Append("<unit");

        // Members come from T, not from the runtime type of value, so a subclass's extra members
        // are written only when T is that subclass.
        var type = typeof(T);
        var fields = type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        foreach (var item in fields)
        {
            var attr = item.GetCustomAttribute<XmlNodeAttribute>();
            if (attr == null)
                continue;
            string str = Convert.ToString(item.GetValue(value), CultureInfo.InvariantCulture); 
            sb.Append(" ").Append(attr.NodeName).Append("=\"").Append(str).Append("\"");
        }

        var props = type.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        foreach (var item in props)
        {
            var attr = item.GetCustomAttribute<XmlNodeAttribute>();
            if (attr == null)
                continue;
            string str = Convert.ToString(item.GetValue(value), CultureInfo.InvariantCulture);
            sb.Append(" ").Append(attr.NodeName).Append("=\"").Append(str).Append("\"");
        }

        sb.Append("/>");
        return sb.ToString();
    }
}

/// <summary>
/// NodeName is both the attribute name and the child element name that the reader looks up; Desc is
/// not read by the code here.
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, Inherited = true)]
public class XmlNodeAttribute : Attribute
{
    public string NodeName { get; set; }
    public string Desc { get; set; }
}
