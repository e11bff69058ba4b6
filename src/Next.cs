/*
 * Moves to the next level by reloading the current scene with new Params: the next section, or
 * section 1 of the next chapter after a chapter's last section. On the last section of the last
 * chapter, only the click sound plays.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class Next : MonoBehaviour, IPointerClickHandler
{
    public void OnPointerClick(PointerEventData eventData)
    {
        Singleton<SoundManager>.Instance.PlaySound(SoundEnum.CLICK_BUTTON);

        int chapter = Singleton<Params>.Instance.chapter;
        int section = Singleton<Params>.Instance.section;

        int maxSection = Singleton<ResourceManager>.Instance.GetChapterMaxSection(chapter);
        if (section >= maxSection)
        {
            if (chapter < Singleton<ResourceManager>.Instance.GetMaxChapter())
            {
                Singleton<Params>.Instance.ChangeChapter(chapter + 1);
                Singleton<Params>.Instance.ChangeSection(1);
                SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
            }
        }
        else
        {
            Singleton<Params>.Instance.ChangeSection(section + 1);
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }
    }
}
