/*
 * Runs one customer slot: it holds the customer's wanted foods, its three hearts and the animator
 * state, and judges each food dropped on it. Each DecTimingCount call is one tick. An empty slot
 * counts refreshCount down to spawn a customer, and an occupied one counts decHeartCount down to
 * take a heart. AddRandomRole fills the slot. RemoveCurrentRole empties it either as a leaving
 * customer, whose id stays set until the leave clip ends and DelayRemoveRole runs, or as a served
 * one, which is cleared at once. InitRole and every later call use the child references cached in
 * Start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Role : MonoBehaviour,IPointerEnterHandler,IPointerExitHandler
{
    /// <summary>
    /// Nonzero while a customer is present or still playing its leave clip, and RoleManager treats
    /// the slot as busy in both cases.
    /// </summary>
    public int currentRoleId { get; private set; } = 0;
    public bool hasRole { get; private set; } = false;
    private int refreshCount = 0;   //当前没有角色时的计时
    private int decHeartCount = 0;  //当前有角色的掉爱心的计时


    private List<Image> foodImages= new List<Image>();
    private List<GameObject> hearts = new List<GameObject>();
    private List<int>currentFoods= new List<int>();
    private Image roleImage;    //本角色的图片，需要在一些时候设置特定材质（如鼠标划入，鼠标等等）
    private Animator roleAnimator;
    public Material overMaterial;
    private bool initFinish = false;    //初始化完全后才开始倒计时

    /// <summary>
    /// Hearts left, 3 on arrival. The animator state is 10 plus this value.
    /// </summary>
    private int roleHeart;
    private RoleConfig roleConfig;

    private bool boGolden = false;
    private PlateController plateController;
    public GameObject pointAreaPrefab;

    // Start is called before the first frame update
    void Start()
    {
        roleAnimator = transform.Find("imgRoleIcon1").GetComponent<Animator>();
        roleImage= transform.Find("imgRoleIcon1").GetComponent<Image>();

        for(int i=1;i<=3;i++)
        {
            Image img = transform.Find("imgDialogPlate/imgNeedItem"+i).gameObject.GetComponent<Image>();
            foodImages.Add(img);
        }

        for (int i = 1; i <= 3; i++)
        {
            GameObject img = transform.Find("imgHeart1/imgHeart" + i).gameObject;
            hearts.Add(img);
        }

        plateController = transform.GetComponentInChildren<PlateController>();
    }

    public void InitRole(int index)
    {
        if(index==1)
        {
            AddRandomRole(true);
        }
        else
        {
            // Staggers the first arrivals. Slot 1 is filled at once, slot 2 waits 5 ticks and slot
            // 3 waits 10.
            refreshCount = 5 * (index - 1);
            RefreshRoleImage();
        }

        // Until this is set, DecTimingCount ignores ticks.
        initFinish = true;
    }

    public void Pause(bool boPause)
    {
        if(boPause)
        {
            roleAnimator.speed = 0;
        }
        else
        {
            roleAnimator.speed = 1;
        }
    }

    public void DecTimingCount()
    {
        if(!initFinish)
        {
            return;
        }
        if(!Singleton<GameManager>.Instance.boGaming)
        {
            return;
        }

        if(!hasRole)
        {
            refreshCount--;

            if(refreshCount<=0)
            {
                AddRandomRole(false);
            }
        }
        else
        {
            decHeartCount--;

            // Example with cancelTime 4: after four ticks the hearts drop from 3 to 2, the state
            // becomes 12 and the countdown restarts at 4.
            if(decHeartCount<=0)
            {
                roleHeart--;

                RefreshHearts();
               

                if (roleHeart<=0)
                {
                    // Leaving path: the customer walks away and the combo is broken.
                    RemoveCurrentRole(true);

                    Singleton<RoleManager>.Instance.ClearCombo();
                }
                else
                {
                    decHeartCount = Singleton<GameManager>.Instance.GetCurrentChapterConfig().cancelTime;

                    roleAnimator.SetInteger("state", 10 + roleHeart);
                }

            }
        }
    }

    private void RefreshHearts()
    {
        for (int i = 1; i <= 3; i++)
        {
            GameObject img = hearts[i - 1];

            // Heart i is shown while i <= roleHeart, so roleHeart 2 shows hearts 1 and 2 and hides
            // heart 3.
            if (i <=roleHeart)
            {

                img.SetActive(true);
            }
            else
            {
                img.SetActive(false);
            }
        }
    }

    private void RefreshFood()
    {
        for (int a = 0; a < 3; a++)
        {
            Image foodImg = foodImages[a];
            // Slots past the wanted list are blanked, so served foods drop out and the remaining
            // ones stay in order.
            if (a < currentFoods.Count)
            {
                foodImg.sprite =Singleton<ButtonManager>.Instance.GetSmallSprite(currentFoods[a]);
                foodImg.type = Image.Type.Simple;
                foodImg.preserveAspect = true;
                foodImg.color = Config.fillColor;
            }
            else
            {
                foodImg.sprite = null;
                foodImg.color = Config.emptyColor;
            }
        }
    }

    public void OnGetFood(FoodHandler food)
    {
        // With no customer, the dragged food returns to its plate position.
        if(!hasRole)
        {
            food.BackToPlanePosition();

            return;
        }

        if(Singleton<GuideManager>.Instance.rookie_givefood)
        {
            Singleton<GuideManager>.Instance.ChangeFrameOutside();
        }

        int index = -1;
        for (int i = 0; i < currentFoods.Count; i++)
        {
            if (currentFoods[i] == food.foodKey)
            {
                index = i;
                break;
            }
        }

        if (index == -1)  //食物不是所需食物
        {
            // A wrong food is consumed, breaks the combo and costs a heart. It also restarts the
            // heart countdown, so the next timed loss is a full cancelTime away.
            Singleton<GridManager>.Instance.currentMap.RemoveFood(food);

            Singleton<RoleManager>.Instance.ClearCombo();

            if (roleHeart > 0)
            {
                roleHeart--;

                decHeartCount = Singleton<GameManager>.Instance.GetCurrentChapterConfig().cancelTime;

                RefreshHearts();

                if (roleHeart <= 0)
                {
                    RemoveCurrentRole(true);

                    Singleton<RoleManager>.Instance.ClearCombo();
                }
                else
                {
                    roleAnimator.SetInteger("state", 10 + roleHeart);

                    Singleton<SoundManager>.Instance.PlaySound(SoundEnum.WARNING);
                }

            }
        }
        else
        {
            // The base score comes first, then the combo bonus from the streak before this food.
            // AddCombo then raises the streak and may add its own bonus.
            int deltaScore = food.foodConfig.score;

            Singleton<GameManager>.Instance.ChangeScore(deltaScore);

            Singleton<RoleManager>.Instance.AddComboScore();

            currentFoods.RemoveAt(index);

            int curCombo = Singleton<RoleManager>.Instance.AddCombo();
            // INC_SCORE plays only when AddCombo gave no bonus, since AddCombo plays COMBO
            // otherwise.
            if(curCombo==0)
            {
                Singleton<SoundManager>.Instance.PlaySound(SoundEnum.INC_SCORE);
            }
            GameObject go = Instantiate(pointAreaPrefab, transform);
            PointArea area = go.GetComponent<PointArea>();

            int goldenScore = 0;
            // When the last wanted food is served, a golden customer pays the extra plate score,
            // then the slot is emptied as served.
            if (currentFoods.Count == 0)
            {
                if(boGolden)
                {
                    goldenScore = Singleton<EventManager>.Instance.GetGoldenPlateScore();
                    Singleton<GameManager>.Instance.ChangeScore(goldenScore);
                }

                RemoveCurrentRole(false);
            }
            else
            {
                RefreshFood();
            }



            // The food is removed after the role is updated. PointArea then shows the base, combo
            // and golden points.
            Singleton<GridManager>.Instance.currentMap.RemoveFood(food);


            area.SetPoints(deltaScore, curCombo, goldenScore);
        }

        // Clears the hover highlight set in OnPointerEnter.
        roleImage.material = null;
    }

    public void AddRandomRole(bool boInit)
    {
        plateController.gameObject.SetActive(true);

        //random golden
        boGolden = Singleton<EventManager>.Instance.CheckGoldenPlate();
        plateController.SetGolden(boGolden);
      

        currentRoleId = Singleton<RoleManager>.Instance.GetRandomRole();
        roleConfig =Singleton<ResourceManager>.Instance.GetRoleConfig(currentRoleId);
        // Expects currentFoods to be empty, as RemoveCurrentRole leaves it. Three keys are drawn
        // from this role's own food ids.
        int[] rolefoods = roleConfig.foods;

        for (int i = 0; i < 3; i++)
        {
            currentFoods.Add(Singleton<ButtonManager>.Instance.GetRandomKey(rolefoods));
        }

        RefreshFood();
        
        roleHeart = 3;
        roleAnimator.runtimeAnimatorController=roleConfig.controller;
        roleAnimator.SetInteger("state", 10 + roleHeart);
        decHeartCount =Singleton<GameManager>.Instance.GetCurrentChapterConfig().cancelTime;

        hasRole = true;
        // RefreshRoleImage turns every heart on, so RefreshHearts must follow it to match
        // roleHeart.
        RefreshRoleImage();
        RefreshHearts();


        // The first customer appears before the game runs, so its golden guide waits in
        // WaitTriggerGuide instead of starting now.
        if(!boInit)
        {
            Singleton<SoundManager>.Instance.PlaySound(SoundEnum.CUSTOM_COME);

            if (!Singleton<RecordManager>.Instance.IsGuideDone(GuideEnum.GUIDE_GOLDEN)&&boGolden)
            {
                Singleton<GuideManager>.Instance.StartGuide(new GoldenGuide(gameObject));
            }
        }
        else
        {
            if (!Singleton<RecordManager>.Instance.IsGuideDone(GuideEnum.GUIDE_GOLDEN) && boGolden)
            {
                StartCoroutine(WaitTriggerGuide());
            }
        }
    }

    IEnumerator WaitTriggerGuide()
    {
        // Polls every 0.1 seconds until boGaming is set.
        while(!Singleton<GameManager>.Instance.boGaming)
        {
            yield return new WaitForSeconds(0.1f);
        }

        Singleton<GuideManager>.Instance.StartGuide(new GoldenGuide(this.gameObject));
    }


    public void RemoveCurrentRole(bool boLeave)
    {
        // On an empty slot this returns at once, so a second removal changes nothing.
        if(!hasRole)
        {
            return;
        }

        if(roleHeart!=0)
        {
            roleHeart = 0;
            RefreshHearts();
        }

        currentFoods.Clear();
        RefreshFood();

        // The slot's next arrival waits refreshTime ticks of DecTimingCount.
        refreshCount = Singleton<GameManager>.Instance.GetCurrentChapterConfig().refreshTime;

        hasRole = false;

        RefreshRoleImage();

        // State 10 plays the leave clip. On the leave path currentRoleId stays set until
        // DelayRemoveRole clears it when the clip ends.
        roleAnimator.SetInteger("state", 10);

        if (boLeave)
        {
            Singleton<SoundManager>.Instance.PlaySound(SoundEnum.CUSTOM_LEAVE);

            if (boGolden)
            {
                Singleton<EventManager>.Instance.GoldenPlateDone();
                plateController.SetGolden(false);
            }
        }
        else
        {
            // The served path clears the id and the animation immediately, then asks RoleManager
            // whether every slot is idle so a new customer can spawn.
            roleHeart = 0;
            currentRoleId = 0;

            roleAnimator.SetInteger("state", 0);

            if (boGolden)
            {
                Singleton<EventManager>.Instance.GoldenPlateDone();
                plateController.SetGolden(false);
            }

            Singleton<RoleManager>.Instance.CheckAllRoleRemoved();
        }
    }

    /// <summary>
    /// Finishes a leave: it clears the id, resets the animator and lets RoleManager refill when all
    /// slots are idle.
    /// </summary>
    public void DelayRemoveRole()
    {
        currentRoleId = 0;

        roleAnimator.SetInteger("state", 0);

        Singleton<RoleManager>.Instance.CheckAllRoleRemoved();
    }


    public void OnPointerEnter(PointerEventData eventData)
    {
        //当前没有拿起食物，此方法不会触发
        if(!Singleton<RoleManager>.Instance.IsFoodPickedUp())
        {
            return;
        }

        if(!hasRole)
        {
            return;
        }

        // Highlights only when this role becomes the drop target. PickExitRole later clears the
        // selection only if it still points here.
        if(this!= Singleton<RoleManager>.Instance.selectedRole)
        {
            Singleton<RoleManager>.Instance.PickOverRole(this);
            roleImage.material = overMaterial;
        }
    }


    public void OnPointerExit(PointerEventData eventData)
    {
        //当前没有拿起食物，此方法不会触发
        if (!Singleton<RoleManager>.Instance.IsFoodPickedUp())
        {
            return;
        }

        if (!hasRole)
        {
            return;
        }

        Singleton<RoleManager>.Instance.PickExitRole(this);
        roleImage.material = null;
    }



    /// <summary>
    /// Shows or hides the plate and all hearts together. Heart counts are applied separately by
    /// RefreshHearts.
    /// </summary>
    private void RefreshRoleImage()
    {
        if(hasRole)
        {
            plateController.gameObject.SetActive(true) ;

            foreach (var go in hearts)
            {
                go.SetActive(true);
            }
        }
        else
        {
             plateController.gameObject.SetActive(false);

            foreach (var go in hearts)
            {
                go.SetActive(false);
            }
        }
    }
}
