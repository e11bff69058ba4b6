/*
 * Coordinates the three customer slots and the dragged food. OnAwake caches the Role components by
 * scene path, and Init seeds the chapter's role pool and staggers the slots. Ticks and pause are
 * forwarded to every slot. A picked-up food follows the mouse each frame, and on release it goes
 * to the garbage, back to its plate, or to the role under the pointer, which is tracked through
 * PickOverRole and PickExitRole. The combo streak is kept here and shown through ComboEdit.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RoleManager : Singleton<RoleManager>,GameInitializer
{
    public FoodHandler currentFood { get; private set; } = null;
    public Role selectedRole { get; private set; } = null;
    private List<Role> allRoles = new List<Role>();
    /// <summary>
    /// Copied from the chapter config in Init, so GetRandomRole draws from that chapter's role ids.
    /// </summary>
    private List<int> currentRoles;
    public ComboEdit comboEditer;
    
    /// <summary>
    /// Starts at -1. The first correct food raises it to 0 and earns no bonus, and each later
    /// correct food in a row adds one.
    /// </summary>
    public int comboNum { get; private set; } = -1;
    private bool boGarbage = false;

    public GarbageBox garbageBox;
    public GameObject garbageCheckRange;

    private System.Random random = new System.Random();

    public override void OnAwake()
    {
        for (int i = 1; i <= 3; i++)
        {
            Role role = CommonTools.FindInScene("UnderCanvas/smallGameFightUI/imgRoles/imgRole" + i).gameObject.GetComponent<Role>();
            allRoles.Add(role);
        }
    }

    void Update()
    {
        if (currentFood != null)
        {
            currentFood.MoveWithMouse();
        }
    }

    public void Init()
    {
        currentRoles = new List<int>(Singleton<GameManager>.Instance.GetCurrentChapterConfig().roles);

        int count = 0;
        foreach (var role in allRoles)
        {
            count++;
            role.InitRole(count);
        }
    }



    public int GetRandomRole()
    {
        // Uniform pick. An empty pool makes the list index throw ArgumentOutOfRangeException.
        return currentRoles[random.Next(0,currentRoles.Count)];   
    }

    public Role GetRoleObj(int index)
    {
        // The index is 1-based, matching the imgRole1..3 order.
        return allRoles[index - 1];
    }

    public void CheckAllRoleRemoved()
    {
        if (!Singleton<GameManager>.Instance.boGaming)
        {
            return;
        }

        foreach (var role in allRoles)
        {
            // A respawn happens only when no slot is occupied or finishing its leave clip. The new
            // customer goes to a random one of the three slots.
            if (role.hasRole || role.currentRoleId != 0)
            {
                return;
            }
        }

        allRoles[random.Next(0,3)].AddRandomRole(false);
    }

    public bool IsFoodPickedUp()
    {
        return currentFood != null;
    }

    public void PickUpFood(FoodHandler foodHandler)
    {
        if (currentFood != null)
        {
            return;
        }

        currentFood = foodHandler;

        garbageCheckRange.SetActive(true);
    }

    //松开鼠标
    public void OnFoodPutDown()
    {
        garbageBox.BackToWait();
        garbageCheckRange.SetActive(false);

        if (currentFood == null)
        {
            return;
        }

        if (boGarbage)
        {
            Singleton<GridManager>.Instance.currentMap.RemoveFood(currentFood);

            currentFood = null;
            selectedRole = null;
            boGarbage = false;
        }
        else
        {

            // If the food was dropped on no role, or was already destroyed, it goes back to its
            // plate.
            if (selectedRole == null||currentFood.IsDestroyed())
            {
                currentFood.BackToPlanePosition();
                currentFood = null;
                selectedRole = null;
            }
            else
            {
                // OnGetFood decides whether the food is right or wrong; the manager only clears
                // its drag state.
                selectedRole.OnGetFood(currentFood);

                currentFood = null;
                selectedRole = null;
            }
        }

    }

    public void PickOverRole(Role role)
    {
        selectedRole = role;
    }

    public void PickExitRole(Role role)
    {
        if (selectedRole == role)
        {
            selectedRole = null;
        }
    }


    //********************combo处理******************

    /// <summary>
    /// 增加连击
    /// </summary>
    /// <returns>返回这次增加的连击分数</returns>
    public int AddCombo()
    {
        comboNum++;

        if (comboNum > 0)
        {
            // The bonus is 5 per combo step, capped at step 5: comboNum 1 gives 5, 3 gives 15 and
            // 7 gives 25.
            int targetCombo = System.Math.Min(5, comboNum);

            Singleton<GameManager>.Instance.ChangeScore(targetCombo * 5);
            RefreshComboView();

            Singleton<SoundManager>.Instance.PlaySound(SoundEnum.COMBO);

            return targetCombo*5;
        }

        return 0;
    }

    public void ClearCombo()
    {
        comboNum = -1;
        RefreshComboView();
    }

    /// <summary>
    /// Called before AddCombo, so it uses the streak from earlier foods. With comboNum 0 or -1
    /// nothing is added.
    /// </summary>
    public void AddComboScore()
    {
        if (comboNum > 0)
        {
            int targetCombo = System.Math.Min(Config.COMBO_MAX, comboNum);
            Singleton<GameManager>.Instance.ChangeScore(targetCombo * Config.COMBO_SINGLE_SCORE);
        }
    }

    private void RefreshComboView()
    {
        // comboNum 0 is the first food of a streak, so the display appears only from the second
        // correct food in a row, showing 1.
        if (comboNum <= 0)
        {
            comboEditer.ClearCombo();
            return;
        }

        comboEditer.OnAddCombo(comboNum);
    }

    //清除所有角色
    public void Clear()
    {
        // Uses the served path, which skips the leave clip. CheckAllRoleRemoved only respawns
        // while boGaming is true.
        foreach (var role in allRoles)
        {
            role.RemoveCurrentRole(false);
        }
    }



    public void SetGarbage(bool boGarbage)
    {
        // The garbage flag only sticks while a food is being dragged.
        if (currentFood != null)
        {
            this.boGarbage = boGarbage;
        }
        else
        {
            this.boGarbage = false;
        }
    }

    public void OnDecTimingCount()
    {
        foreach(var role in allRoles)
        {
            role.DecTimingCount();
        }
    }

    public void OnPause(bool boPause)
    {
        foreach(var role in allRoles)
        {
            role.Pause(boPause);
        }
    }


    void OnApplicationFocus(bool focus)
    {
        if (!focus)  //失去焦点时
        {
            if (currentFood != null)
            {
                //食物尚未放下，就失去焦点了，直接让食物回到托盘
                garbageBox.BackToWait();
                garbageCheckRange.SetActive(false);
                currentFood.BackToPlanePosition();
                currentFood = null;
                selectedRole = null;
                boGarbage = false;
            }
        }
    }

}
