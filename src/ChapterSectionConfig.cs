/*
 * XML row for one chapter section: the roles that appear, the play time, the timers, the score
 * needed for each star, the food list and the event ids. Id folds chapter and section into one
 * key.
 */
using UnityEngine;

public class ChapterSectionConfig
{
    [XmlNode(NodeName = "chapter", Desc = "章")]
    public int chapter { get; private set; }
    [XmlNode(NodeName = "section", Desc = "节")]
    public int section { get; private set; }
    [XmlNode(NodeName = "role", Desc = "刷新人物")]
    public int[] roles { get; private set; }
    [XmlNode(NodeName = "time", Desc = "游戏时间")]
    public int playTime { get; private set; }
    [XmlNode(NodeName = "disappear", Desc = "人物掉心时间")]
    public int cancelTime { get; private set; }
    [XmlNode(NodeName = "refreshTime", Desc = "人物刷新时间")]
    public int refreshTime { get; private set; }
    [XmlNode(NodeName = "score", Desc = "123星对应的积分")]
    public int[] starScore { get; private set; }
    [XmlNode(NodeName = "provideFood", Desc = "刷新的食物列表")]
    public int[] foods { get; private set; }
    [XmlNode(NodeName = "eventId", Desc = "事件列表")]
    public int[] events { get; private set; }

    public int Id()
    {
        return GetId(chapter, section);
    }
    /// <summary>
    /// Chapter 3, section 7 gives 307; keys stay distinct only while section is below 100.
    /// </summary>
    public static int GetId(int chapter, int section) {
        return chapter * 100 + section;
    }
}
