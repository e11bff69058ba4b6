/*
 * Keeps cross-scene settings that survive scene loads: the chosen chapter and section and the next
 * scene name. LoadScene stores the target and opens the Loading scene, which reads nextSceneName.
 * On each Start scene load it rebinds the chapter chooser, showing the home canvas the first time
 * and the choose canvas afterwards.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Params : Singleton<Params>
{
    private bool started = false;
    public ChapterChoose chooser;

    //大厅界面需要进入第几章第几节
    public int chapter { get; private set; } = 1;
    public int section { get; private set; } = 1;
    public string nextSceneName = "";

    public override void OnAwake()
    {
        DontDestroyOnLoad(gameObject);
        SceneManager.sceneLoaded += CheckStartScene;
    }

    public void ChangeChapter(int chapter)
    {
        // Repeating the current chapter is a no-op; the chooser is told only while the Start scene
        // is active, since CheckStartScene binds it there.
        if (this.chapter == chapter)
            return;
        this.chapter = chapter;
        if (SceneManager.GetActiveScene().name == "Start")
        {
            chooser.OnChangeChapter();
        }
    }
    
    public void ChangeSection(int section)
    {
        this.section = section;
    }

    public void CheckStartScene(Scene scene, LoadSceneMode mode)
    {
        if (scene.name == "Start")
        {
            chooser = CommonTools.FindInScene("ChooseCanvas/smallGameLevelUI")
                .GetComponent<ChapterChoose>();
            GameObject homeCanvas = CommonTools.FindInScene("HomeCanvas");
            GameObject chooseCanvas = CommonTools.FindInScene("ChooseCanvas");
            if (started)
            {
                homeCanvas.SetActive(false);
                chooseCanvas.SetActive(true);
            }
            else
            {
                homeCanvas.SetActive(true);
                chooseCanvas.SetActive(false);
                started = true;
            }
        }
    }
    
    public void LoadScene(string sceneName)
    {
        nextSceneName = sceneName;
        SceneManager.LoadScene("Loading");
    }
}
