/*
 * Runs a level from setup to result. On the first Update, GameStart loads the chapter config,
 * readies events and every GameInitializer in loaded scenes, sets the score goals, draws the grid,
 * changes the music and spawns the ready-go prefab. ReadyGoEnd then starts the countdown and
 * enables scoring. GamePause passes a pause to registered countings and pausers, and GameEnd
 * either returns to the Start scene or shows the success or failure panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameManager : Singleton<GameManager>
{
    /// <summary>
    /// True from ReadyGoEnd until GameEnd; ChangeScore is ignored while this is false.
    /// </summary>
    public bool boGaming { get; private set; } = false;

    private bool firstUpdate = true;
    private ChapterSectionConfig chapterConfig = null;
    public ScoreControl scoreController;
    public TimeControl timeController;
    public GameObject coverCanvas;
    public EndPanel endPanel;
    public FailPanel failPanel;
    public GameObject playCanvas;
    public GameObject readyGoPrefab;

    private List<SingleCounting> allCountings = new List<SingleCounting>();
    private List<Pauser> allPausers = new List<Pauser>();

    private void Update()
    {
        if(firstUpdate)
        {
            firstUpdate = false;
            GameStart();
        }
    }

    public void GameStart()
    {
        endPanel.gameObject.SetActive(false);
        failPanel.gameObject.SetActive(false);

        // With no Params instance it falls back to chapter 1, section 1; later lines read the
        // chapter and section from chapterConfig.
        if (Singleton<Params>.Instance != null)
        {
            chapterConfig = Singleton<ResourceManager>.Instance.GetChapterConfig(Singleton<Params>.Instance.chapter, Singleton<Params>.Instance.section);
        }
        else
        {
            chapterConfig = Singleton<ResourceManager>.Instance.GetChapterConfig(1, 1);
        }

        // Runs after chapterConfig is set, because EventManager.Init and the initializers below
        // read it through GetCurrentChapterConfig.
        Singleton<EventManager>.Instance.Init();

        //all GameInitializer init
        try
        {
            // FindObjectsOfTypeAll also returns inactive objects and assets, and objects with no
            // scene path, such as prefabs, are skipped here. An exception from any Init ends the
            // loop and logs only its stack trace, and setup then continues.
            GameObject[] objs = Resources.FindObjectsOfTypeAll<GameObject>();
            foreach (GameObject obj in objs)
            {
                if (obj.scene.path == null)
                {
                    continue;
                }
                GameInitializer gameInit = obj.GetComponent<GameInitializer>();
                if (gameInit != null)
                {
                    gameInit.Init();
                }
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.StackTrace);
        }
        

        //init score
        scoreController.SetScoreStars(chapterConfig.starScore);
        scoreController.ResetScore();
        //draw grids
        Singleton<GridManager>.Instance.DrawGrids(1);

        //set music
        Singleton<AudioManager>.Instance.ChangeScene(chapterConfig.chapter);

        // The reverse pass: only objects outside any scene, such as prefab assets, get
        // FoodButtonHandler.InitConfig.
        GameObject[] objs2 = Resources.FindObjectsOfTypeAll<GameObject>();
        foreach (GameObject obj in objs2)
        {
            if (obj.scene.path == null)
            {
                FoodButtonHandler handler = obj.GetComponent<FoodButtonHandler>();
                if(handler != null)
                {
                    handler.InitConfig();
                }
            }
        }

        Instantiate(readyGoPrefab, playCanvas.transform);
    }

    public void ReadyGoEnd()
    {
        //start count down
        timeController.StartCountDown(chapterConfig.playTime);
        boGaming = true;
        // The rookie guide starts only on chapter 1, section 1, and only until it is recorded as
        // done.
        if (chapterConfig.chapter == 1 && chapterConfig.section == 1)
        {
            if(!Singleton<RecordManager>.Instance.IsGuideDone(GuideEnum.GUIDE_ROOKIE))
            {
                Singleton<GuideManager>.Instance.StartGuide(new RookieGuide());
            }
        }
    }

    public void GamePause(bool pause)
    {
        // If the countdown rejects the pause change, the countings and pausers are left as they
        // are.
        if (!timeController.PauseCountDown(pause))
        {
            return;
        }

        foreach (SingleCounting counting in allCountings)
        {
            counting.PauseCountDown(pause);
        }

        foreach (Pauser pauser in allPausers)
        {
            pauser.Pause(pause);
        }
    }

    public void ShowPauseCanvas()
    {
        // The cover follows the countdown's pause flag, so it reflects the last successful
        // GamePause.
        if (timeController.boPausing)
        {
            coverCanvas.SetActive(true);
        }
        else
        {
            coverCanvas.SetActive(false);
        }
    }

    public void GameForceEnd()
    {
        timeController.ForceEndCountDown();
    }

    public void GameEnd(bool boForce)
    {
        boGaming = false;
        // A forced end, such as from Escape, skips the result, switches to scene-0 music and loads
        // the Start scene.
        if (boForce)
        {
            Singleton<AudioManager>.Instance.ChangeScene(0);
            Singleton<Params>.Instance.LoadScene("Start");
        }
        else
        {
            Singleton<GridManager>.Instance.Clear(true);

            // Any star counts as success: the panel is initialized before its stars and score are
            // set, and the result is recorded. Zero stars shows the failure panel instead.
            if (scoreController.star > 0)
            {
                Singleton<SoundManager>.Instance.PlaySound(SoundEnum.GAME_SUCCESS);

                endPanel.gameObject.SetActive(true);
                endPanel.Init();
                endPanel.ShowFinalStar(scoreController.star);
                endPanel.ShowFinalScore(scoreController.score);

                Singleton<RecordManager>.Instance.GameSuccess(chapterConfig.chapter, chapterConfig.section, scoreController.star);
            }
            else
            {
                Singleton<SoundManager>.Instance.PlaySound(SoundEnum.GAME_FAIL);

                failPanel.gameObject.SetActive(true);
                failPanel.Init();
                failPanel.ShowFinalScore(scoreController.score);
            }
        }
    }

    public void AddCounting(SingleCounting counting)
    {
        allCountings.Add(counting);
    }
    public void RemoveCounting(SingleCounting counting)
    {
        allCountings.Remove(counting);
    }
    public void ChangeScore(int change_score)
    {
        if (boGaming)
        {
            scoreController.AddScore(change_score);
        }
    }

    public ChapterSectionConfig GetCurrentChapterConfig()
    {
        return chapterConfig;
    }

    public void RegistPauser(Pauser pauser)
    {
        // Duplicate registrations are ignored; CatControl registers in Awake and removes itself in
        // OnDestroy.
        if (!allPausers.Contains(pauser))
        {
            allPausers.Add(pauser);
        }
    }
    public void RemovePauser(Pauser pauser)
    {
        allPausers.Remove(pauser);
    }
}
