/*
 * XML row for one role: its id, its foods and the score lost when it leaves, plus an animator
 * controller loaded from Resources with animation events attached.
 */
using System;
using UnityEngine;

public class RoleConfig
{
    [XmlNode(NodeName = "ID", Desc = "仔ID")]
    public int id { get; private set; }
    [XmlNode(NodeName = "food", Desc = "人物对应刷新的食物")]
    public int[] foods { get; private set; }
    [XmlNode(NodeName = "deductScore", Desc = "人物消失扣分")]
    public int deductScore { get; private set; }

    public RuntimeAnimatorController controller;
    public void LoadController()
    {
        // For id 3 the path is Animation/role3/role-ani-3; if nothing loads, controller stays null
        // and no events are added.
        controller = Resources.Load<RuntimeAnimatorController>("Animation/role" + id + "/role-ani-" + id);
        if (controller == null)
        {
            return;
        }
        var anims = controller.animationClips;
        foreach (var item in anims)
        {
            // Clips ending in -4 also get OnLeaveClipFinished at their end time; every clip gets
            // OnClipStart at time 0.
            if (item.name.EndsWith("-4"))
            {
                var ae = new AnimationEvent();
                ae.functionName = "OnLeaveClipFinished";
                ae.time = item.length;
                item.AddEvent(ae);
            }
            var e = new AnimationEvent();
            e.functionName = "OnClipStart";
            e.time = 0;
            item.AddEvent(e);
        }
    }
}
