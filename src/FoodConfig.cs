/*
 * XML row for one food: its id, the time to cook it, the time until it burns and the score it
 * gives.
 */
using UnityEngine;

public class FoodConfig
{
    [XmlNode(NodeName = "ID", Desc = "食物ID")]
    public int id { get; private set; }
    [XmlNode(NodeName = "cookTime", Desc = "制作时间")]
    public int cookTime { get; private set; }
    [XmlNode(NodeName = "burntTime", Desc = "烧糊时间")]
    public int burntTime { get; private set; }
    [XmlNode(NodeName = "score", Desc = "积分")]
    public int score { get; private set; }
}
