/*
 * Loads every XML config table and the digit sprite sets, keeps its object across scene loads and
 * serves lookups by id to the rest of the game. Each table is read through XmlConfigReader into an
 * array, then indexed in a dictionary by its key field, so a later row with the same key replaces
 * an earlier one. Chapter rows also build a per-chapter maximum section count. Each of the five
 * sprite lists gets ten images, where the list index is the digit drawn.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

public class ResourceManager : Singleton<ResourceManager>
{
    public Sprite normalPlate;
    public Sprite goldenPlate;
    public Sprite lockSprite;

    

    private Dictionary<int, ChapterNameConfig> chapterNameConfigs=new Dictionary<int, ChapterNameConfig>();
    private Dictionary<int, ChapterSectionConfig> chapterConfigs = new Dictionary<int, ChapterSectionConfig>();
    private Dictionary<int, RoleConfig> roleConfigs = new Dictionary<int, RoleConfig>();
    private Dictionary<int, FoodConfig> foodConfigs = new Dictionary<int, FoodConfig>();
    private Dictionary<int, EventConfig> eventConfigs = new Dictionary<int, EventConfig>();
    /// <summary>
    /// Highest section number seen per chapter, filled while the chapter table loads.
    /// </summary>
    private Dictionary<int,int> chapterMaxSection= new Dictionary<int, int>();

    public List<Sprite> scoreNumSprites { get; private set; } = new List<Sprite>();
    public List<Sprite> lvNumSprites { get; private set; } = new List<Sprite>();
    public List<Sprite> timeNumSprites { get; private set; } = new List<Sprite>();
    public List<Sprite> gameLvNumSprites { get; private set; } = new List<Sprite>();
    public List<Sprite> comboNumSprites { get; private set; } = new List<Sprite>();


    public override void OnAwake()
    {
        DontDestroyOnLoad(gameObject);
        LoadAllConfigs();
    }


    private void LoadAllConfigs()
    {
        ChapterNameConfig[] chapterNameRows = XmlConfigReader.ReadXmlConfigs<ChapterNameConfig>("ChapterName");
        foreach (var cfg in chapterNameRows)
        {
            chapterNameConfigs[cfg.chapter] = cfg;
        }

        ChapterSectionConfig[] chapterRows = XmlConfigReader.ReadXmlConfigs<ChapterSectionConfig>("Chapter");
        foreach (var cfg in chapterRows)
        {
            // Keyed by the combined chapter/section id, so GetChapterConfig can rebuild the same
            // key with ChapterSectionConfig.GetId.
            chapterConfigs[cfg.Id()] = cfg;

            // Keeps the largest section. Rows with sections 1, 3 and 2 for chapter 4 leave 3.
            if (chapterMaxSection.ContainsKey(cfg.chapter))
            {
                if (cfg.section > chapterMaxSection[cfg.chapter])
                {
                    chapterMaxSection[cfg.chapter] = cfg.section;
                }
            }
            else
            {
                chapterMaxSection[cfg.chapter] = cfg.section;
            }
        }

        RoleConfig[] roleRows = XmlConfigReader.ReadXmlConfigs<RoleConfig>("Role");
        foreach (var cfg in roleRows)
        {
            roleConfigs[cfg.id] = cfg;
            // Controllers are loaded at config time, so role animations are ready before any
            // role appears.
            cfg.LoadController();
        }

        FoodConfig[] foodRows = XmlConfigReader.ReadXmlConfigs<FoodConfig>("Item");
        foreach (var cfg in foodRows)
        {
            foodConfigs[cfg.id] = cfg;
        }

        EventConfig[] eventRows = XmlConfigReader.ReadXmlConfigs<EventConfig>("event");
        foreach (var cfg in eventRows)
        {
            eventConfigs[cfg.eventId] = cfg;
        }
        
        // Index i holds the sprite for digit i, which callers such as ComboEdit rely on when they
        // index by a digit value.
        for(int i=0;i<10;i++)
        {
            scoreNumSprites.Add(CommonTools.LoadSprite("Texture/uiBBQ/numScore/scoreNum" + i));
        }

        for (int i = 0; i < 10; i++)
        {
            lvNumSprites.Add(CommonTools.LoadSprite("Texture/uiBBQ/numLv/lvNum" + i));
        }

        for (int i = 0; i < 10; i++)
        {
            timeNumSprites.Add(CommonTools.LoadSprite("Texture/uiBBQ/numTime/timeNum" + i));
        }

        for (int i = 0; i < 10; i++)
        {
            gameLvNumSprites.Add(CommonTools.LoadSprite("Texture/uiBBQ/numGameLv/gameLvNum" + i));
        }

        for (int i = 0; i < 10; i++)
        {
            comboNumSprites.Add(CommonTools.LoadSprite("Texture/uiBBQ/combo/combo_" + i));
        }
    }


    /// <summary>
    /// These lookups use the dictionary indexer, so an id with no loaded row throws
    /// KeyNotFoundException instead of returning null.
    /// </summary>
    public ChapterSectionConfig GetChapterConfig(int chapter,int section)
    {
        return chapterConfigs[ChapterSectionConfig.GetId(chapter,section)];
    }

    public RoleConfig GetRoleConfig(int roleId)
    {
        return roleConfigs[roleId];
    }

    public FoodConfig GetFoodConfig(int foodId)
    {
        return foodConfigs[foodId];
    }

    public ChapterNameConfig GetChapterNameConfig(int chapter)
    {
        return chapterNameConfigs[chapter];
    }

    public EventConfig GetEventConfig(int eventId)
    {
        return eventConfigs[eventId];
    }

    /// <summary>
    /// Unlike the other lookups, an unknown chapter yields 0 rather than throwing.
    /// </summary>
    public int GetChapterMaxSection(int chapter)
    {
        if(chapterMaxSection.ContainsKey(chapter))
        {
            return chapterMaxSection[chapter];
        }
        return 0;
    }

    /// <summary>
    /// Counts the chapter name rows rather than reading the largest chapter key. It matches the
    /// highest chapter only when chapters are numbered 1..n with no gaps.
    /// </summary>
    public int GetMaxChapter()
    {
        return chapterNameConfigs.Count;
    }


}
