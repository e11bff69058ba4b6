/*
 * Plain data rows saved as XML: a level's best star count by chapter and section, and a per-guide
 * done flag.
 */
using UnityEngine;

public class Record
{
    [XmlNode(NodeName = "chapter", Desc = "章")]
    public int chapter;
    [XmlNode(NodeName = "section", Desc = "节")]
    public int section;
    [XmlNode(NodeName = "star", Desc = "历史星级")] 
    public int star;
}

public class GuideRecord
{
    [XmlNode(NodeName = "guideId", Desc = "章")]
    public int guideId;
    [XmlNode(NodeName = "done", Desc = "节")]
    public int done;
}
