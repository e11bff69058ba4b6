/*
 * XML row giving the name of a chapter, keyed by chapter number.
 */
using UnityEngine;

public class ChapterNameConfig
{
    [XmlNode(NodeName = "chapter", Desc = "章")]
    public int chapter { get; private set; }
    [XmlNode(NodeName = "name", Desc = "章名")]
    public string name { get; private set; }
}
