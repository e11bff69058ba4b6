/*
 * Config rows for random in-game events. The base class holds the id, type, trigger chance and
 * mutex condition. GetExtendType maps eventType to a subclass, and XmlConfigReader then rebuilds
 * the row as that subclass, copying the base values and reading the subclass's own members from
 * the same XML element.
 */
using System;
using UnityEngine;

public class EventConfig
{
    /// <summary>
    /// Values of eventType; each one selects the subclass returned by GetExtendType.
    /// </summary>
    public const int EVENT_GOLDPLATE = 1;
    public const int EVENT_CAT = 2;
    public const int EVENT_FIRE = 3;

    [XmlNode(NodeName = "eventId", Desc = "事件ID")]
    public int eventId { get; private set; }
    [XmlNode(NodeName = "eventType", Desc = "事件类型")]
    public int eventType { get; private set; }
    [XmlNode(NodeName = "prop", Desc = "触发几率")]
    public float prop { get; private set; }
    [XmlNode(NodeName = "mutextype", Desc = "互斥条件")]
    public int mutextype { get; private set; }


    /// <summary>
    /// Invoked by name through reflection from XmlConfigReader.ReadXmlNode after the base members
    /// are read. An eventType of 2 yields CatEventConfig, and an unknown type returns null, so the
    /// row stays a plain EventConfig.
    /// </summary>
    public Type GetExtendType()
    {
        switch (eventType)
        {
            case EVENT_GOLDPLATE:
                return typeof(GoldenPlateEventConfig);
            case EVENT_CAT:
                return typeof(CatEventConfig);
                case EVENT_FIRE:
                return typeof(FireEventConfig);
            default:
                {
                    return null;
                }
        }
    }
}

/// <summary>
/// The subclass members are read with DeclaredOnly, so only these are parsed from XML after the
/// base values are copied over.
/// </summary>
public class CatEventConfig : EventConfig
{
    [XmlNode(NodeName = "catNumLimit", Desc = "同时出现的猫爪数量上限")]
    public int catNumLimit { get; private set; }
    [XmlNode(NodeName = "catAppearInterval", Desc = "猫爪出现间隔")]
    public int catAppearInterval { get; private set; }
}

public class FireEventConfig : EventConfig
{
    [XmlNode(NodeName = "fireMaxNum", Desc = "火焰数量上限")]
    public int maxFireNum { get; private set; }
    [XmlNode(NodeName = "fireClickNum_p1", Desc = "一阶段点击数")]
    public int clickNum_p1 { get; private set; }
    [XmlNode(NodeName = "fireClickNum_p2", Desc = "二阶段点击数")]
    public int clickNum_p2 { get; private set; }
    [XmlNode(NodeName = "fireAppearInterval", Desc = "火焰刷新间隔")]
    public int fireAppearInterval { get; private set; }
}
public class GoldenPlateEventConfig : EventConfig
{
    [XmlNode(NodeName = "goldenExtraNum", Desc = "黄金订单同时存在上限")]
    public int goldenMaxNum { get; private set; }
    [XmlNode(NodeName = "goldenExtraScore", Desc = "黄金订单额外分数")]
    public int goldenExtraScore { get; private set; }
    [XmlNode(NodeName = "goldenAppearInterval", Desc = "黄金订单间隔时间")]
    public int goldenAppearInterval { get; private set; }
}
