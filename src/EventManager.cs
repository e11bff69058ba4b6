/*
 * Decides when the level's random events fire: golden plates, cats that take food, and fires on
 * free cells. Init keeps one config per event type from the chapter config. Each gate checks the
 * event's mutex, its active count, the time since its last trigger and a random roll. Golden
 * plates are requested through CheckGoldenPlate, while cats and fires are tried on each
 * OnDecTimingCount call. The triggerNums counts rise on each trigger and fall through
 * GoldenPlateDone, RemoveCat and FireRemoved.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventManager : Singleton<EventManager>
{
    /// <summary>
    /// Active count per event type, indexed 0 for golden plate, 1 for cat and 2 for fire; a
    /// config's mutextype is this index plus one.
    /// </summary>
    private int[] triggerNums = new int[3];
    /// <summary>
    /// remainCDSeconds at each type's last trigger; 0 means the type has never triggered.
    /// </summary>
    private long[] lastEventTriggerTime = new long[3];
    /// <summary>
    /// Signed rows held by live cats, as returned by CatControl.MoveToFood.
    /// </summary>
    private List<float> takeYs = new List<float>();

    public GameObject playCanvas;
    public GameObject catPrefab;
    private GoldenPlateEventConfig goldenPlateEvent = null;
    private CatEventConfig catEvent = null;
    private FireEventConfig fireEvent = null;
    public void Init()
    {
        int[] events = Singleton<GameManager>.Instance.GetCurrentChapterConfig().events;
        // A chapter with no events leaves all three configs null, so every check returns early.
        if (events == null || events.Length == 0)
        {
            return;
        }
        foreach (int eventId in events)
        {
            EventConfig config = Singleton<ResourceManager>.Instance.GetEventConfig(eventId);
            switch (config.eventType)
            {
                case EventConfig.EVENT_GOLDPLATE:
                    // Only the first config of each type is kept; later ones are logged and
                    // ignored.
                    if (goldenPlateEvent == null)
                    {
                        goldenPlateEvent = (GoldenPlateEventConfig)config;
                    }
                    else
                    {
                        Debug.LogError("[RepeatEventType] goldenPlateEvent ch=" + Params.Instance.chapter + "sec=" + Params.Instance.section);
                    }
                    break;
                case EventConfig.EVENT_CAT:
                    if (catEvent == null)
                    {
                        catEvent = (CatEventConfig)config;
                    }
                    else
                    {
                        Debug.LogError("[RepeatEventType] catEvent ch=" + Params.Instance.chapter + "sec=" + Params.Instance.section);
                    }
                    break;
                case EventConfig.EVENT_FIRE:
                    if (fireEvent == null)
                    {
                        fireEvent = (FireEventConfig)config;
                    }
                    else
                    {
                        Debug.LogError("[RepeatEventType] fireEvent ch=" + Params.Instance.chapter + "sec=" + Params.Instance.section);
                    }
                    break;
                default:
                    Debug.LogError("[Unknown EventType] unknown eventId" + eventId);
                    break;
            }
        }
    }

    public void OnDecTimingCount()
    {
        CheckTriggerCat();
        CheckTriggerFire();
    }

    public bool CheckGoldenPlate()
    {
        if (goldenPlateEvent == null || goldenPlateEvent.prop <= 0)
        {
            return false;
        }

        // mutextype names the event type that blocks this one while any of that type is active, so
        // mutextype 2 blocks golden plates while a cat is out.
        if (goldenPlateEvent.mutextype > 0 &&
            triggerNums[goldenPlateEvent.mutextype - 1] > 0)
        {
            return false;
        }

        // A maximum of 0 or less means there is no cap.
        if (goldenPlateEvent.goldenMaxNum > 0
            && triggerNums[0] >= goldenPlateEvent.goldenMaxNum)
        {
            return false;
        }

        // Remaining time falls, so the last trigger time minus the current time is the seconds
        // since the last trigger. Triggered at 90 with 85 now and an interval of 10, the gap is 5
        // < 10, so the event is refused.
        if (lastEventTriggerTime[0] > 0
            && ((lastEventTriggerTime[0] - Singleton<TimeControl>.Instance.remainCDSeconds) < goldenPlateEvent.goldenAppearInterval))
        {
            return false;
        }

        // num/100000 lies in [0, 0.99999], and the event fires when it is at most prop, so prop
        // 0.3 passes about 30% of rolls and prop 1 or more always passes.
        int seed = Guid.NewGuid().GetHashCode();
        System.Random ran = new System.Random(seed);
        int num = ran.Next(0, 100000);
        float prop = num / 100000f;

        if (prop > goldenPlateEvent.prop)
        {
            return false;
        }

        ++triggerNums[0];
        lastEventTriggerTime[0] = Singleton<TimeControl>.Instance.remainCDSeconds;
        return true;
    }
    public void GoldenPlateDone()
    {
        // Floored at zero so extra calls cannot push the count negative.
        if(triggerNums[0] > 0)
        {
            --triggerNums[0];
        }
    }
    public int GetGoldenPlateScore()
    {
        if(goldenPlateEvent != null)
        {
            return goldenPlateEvent.goldenExtraScore;
        }
        return 0;
    }

    private void CheckTriggerCat()
    {
        if(catEvent == null || catEvent.prop <= 0)
        {
            return;
        }
        if (catEvent.mutextype > 0 &&
            triggerNums[catEvent.mutextype - 1] > 0)
        {
            return;
        }
        if (catEvent.catNumLimit > 0
            && triggerNums[1] >= catEvent.catNumLimit)
        {
            return;
        }
        if (lastEventTriggerTime[1] > 0
            && ((lastEventTriggerTime[1] - Singleton<TimeControl>.Instance.remainCDSeconds) < catEvent.catAppearInterval))
        {
            return;
        }
        // The map receives the occupied rows; with no candidate foods, nothing is counted or
        // spawned.
        FoodHandler[] foods = Singleton<GridManager>.Instance.currentMap.GetAllCatchFoods(takeYs);
        if(foods == null || foods.Length == 0)
        {
            return;
        }

        int seed = Guid.NewGuid().GetHashCode();
        System.Random ran = new System.Random(seed);
        int num = ran.Next(0, 100000);
        float prop = num / 100000f;

        if (prop > catEvent.prop)
        {
            return;
        }

        ++triggerNums[1];
        lastEventTriggerTime[1] = Singleton<TimeControl>.Instance.remainCDSeconds;

        int seed2 = Guid.NewGuid().GetHashCode();
        System.Random ran2 = new System.Random(seed2);
        FoodHandler selFood = foods[ran2.Next(0, foods.Length)];
        GameObject obj = Instantiate(catPrefab, playCanvas.transform);
        CatControl ctrl = obj.GetComponent<CatControl>();
        // The returned row, negated for a right-side entry, is recorded so that a later cat on a
        // centered food can choose the free side.
        float takeY = ctrl.MoveToFood(selFood, takeYs);
        takeYs.Add(takeY);
    }
    public void RemoveCat(float takeY)
    {
        // Called from CatControl.OnDestroy; unlike the other releases, this one has no floor at
        // zero.
        --triggerNums[1];
        takeYs.Remove(takeY);
    }

    private void CheckTriggerFire()
    {
        if (fireEvent == null || fireEvent.prop <= 0)
        {
            return;
        }
        if (fireEvent.mutextype > 0 &&
            triggerNums[fireEvent.mutextype - 1] > 0)
        {
            return;
        }
        if (fireEvent.maxFireNum > 0
            && triggerNums[2] >= fireEvent.maxFireNum)
        {
            return;
        }
        if (lastEventTriggerTime[2] > 0
            && ((lastEventTriggerTime[2] - Singleton<TimeControl>.Instance.remainCDSeconds) < fireEvent.fireAppearInterval))
        {
            return;
        }
        // Fires land only on cells the map returns here, and an empty result skips the roll.
        Cell[] cells = Singleton<GridManager>.Instance.currentMap.GetFreeCells();
        if(cells == null || cells.Length == 0)
        {
            return;
        }

        int seed = Guid.NewGuid().GetHashCode();
        System.Random ran = new System.Random(seed);
        int num = ran.Next(0, 100000);
        float prop = num / 100000f;

        if (prop > fireEvent.prop)
        {
            return;
        }

        ++triggerNums[2];
        lastEventTriggerTime[2] = Singleton<TimeControl>.Instance.remainCDSeconds;
        int seed2 = Guid.NewGuid().GetHashCode();
        System.Random ran2 = new System.Random(seed2);
        Cell selCell = cells[ran2.Next(0, cells.Length)];
        selCell.TriggerFire();
    }
    public void FireRemoved()
    {
        if (triggerNums[2] > 0)
        {
            --triggerNums[2];
        }
    }
    public int GetFireClickNum(int state)
    {
        // State 2 maps to clickNum_p1 and state 1 to clickNum_p2; any other state, or a missing
        // fire config, gives 0.
        if(fireEvent == null)
        {
            return 0;
        }
        else if(state == 2)
        {
            return fireEvent.clickNum_p1;
        }
        else if(state == 1)
        {
            return fireEvent.clickNum_p2;
        }
        return 0;
    }
}
