/*
 * Runs a game countdown in one-second steps, draws the remaining time as four MM:SS digit sprites,
 * and notifies listeners on each step. StartCountDown sets the seconds and launches the CountDown
 * coroutine. That coroutine skips ticks while paused and ends the game through
 * GameManager.GameEnd, passing false on a timeout and true after ForceEndCountDown. Init must run
 * before any countdown so RefreshTime has the digit images to update. Each counted second informs
 * RoleManager, EventManager and every registered DecTimeCounting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TimeControl : Singleton<TimeControl>,GameInitializer {
    #region public fun

    public int remainCDSeconds { get; private set; } = 0;

    /// <summary>
    /// Set by ForceEndCountDown and cleared by the coroutine only after it has ended the game, so
    /// StartCountDown stays refused until then.
    /// </summary>
    private bool boForceEnd = false;

    public bool boPausing { get; private set; } = false;
    /// <summary>
    /// Refused while a countdown is still running or still ending after a forced end, so two
    /// coroutines never decrement together.
    /// </summary>
    public void StartCountDown(int seconds) {
        if (remainCDSeconds > 0 || boForceEnd) {
            Debug.LogError("Illegal Count Down!");
            return;
        }
        remainCDSeconds = seconds;
        RefreshTime();
        StartCoroutine(CountDown());
    }
    public void ForceEndCountDown() {
        if (remainCDSeconds > 0) {
            remainCDSeconds = 0;
            boForceEnd = true;
        }
    }
    public void PauseCountDown() {
        // Flips the current pause state.
        PauseCountDown(!boPausing);
    }
    public bool PauseCountDown(bool boPause) {
        // Returns false and leaves RoleManager uninformed when the requested state already holds.
        if (boPause != boPausing) {
            boPausing = boPause;
            RoleManager.Instance.OnPause(boPause);
            return true;
        }
        else
            return false;
    }
    #endregion
    #region private fun
    System.Collections.IEnumerator CountDown() {
        while (remainCDSeconds > 0) {
            yield return new WaitForSeconds(1.0f);
            // Paused seconds still wait, so pausing pushes the end later; on a forced end
            // remainCDSeconds is already zero, so the loop exits.
            if (boPausing || boForceEnd)
                continue;
            --remainCDSeconds;
            RefreshTime();

            RoleManager.Instance.OnDecTimingCount();
            EventManager.Instance.OnDecTimingCount();
            foreach (DecTimeCounting dtc in dtcs) {
                dtc.OnDecTimingCount();
            }

            // Counts after decrementing, so a countdown from 12 sounds at 10 down to 0, eleven
            // times.
            if (remainCDSeconds <= 10) {
                SoundManager.Instance.PlaySound(SoundEnum.COUNT_DOWN);
            }
        }
        if (!boForceEnd)
            OnCountDownFinish();
        else {
            // Redraws the zeroed time, then clears both flags so a new countdown is accepted.
            RefreshTime();
            boForceEnd = false;
            boPausing = false;
            GameManager.Instance.GameEnd(true);
        }
    }
    void RefreshTime() {
        int m1, m2, s1, s2;
        // For 125 seconds: 2 minutes, 5 seconds, drawn as digits 0, 2, 0, 5.
        int mRemain = remainCDSeconds / 60;
        int sRemain = remainCDSeconds % 60;
        m1 = mRemain / 10;
        m2 = mRemain % 10;
        s1 = sRemain / 10;
        s2 = sRemain % 10;
        m1Image.sprite = ResourceManager.Instance.timeNumSprites[m1];
        m2Image.sprite = ResourceManager.Instance.timeNumSprites[m2];
        s1Image.sprite = ResourceManager.Instance.timeNumSprites[s1];
        s2Image.sprite = ResourceManager.Instance.timeNumSprites[s2];
    }

    void OnCountDownFinish(){
        GameManager.Instance.GameEnd(false);
    }
    #endregion
    #region GameInitializer Implement
    public void Init() {
        m1Image = transform.Find("numTime/M1").gameObject.GetComponent<Image>();
        m2Image = transform.Find("numTime/M2").gameObject.GetComponent<Image>();
        s1Image = transform.Find("numTime/S1").gameObject.GetComponent<Image>();
        s2Image = transform.Find("numTime/S2").gameObject.GetComponent<Image>();
    }
    #endregion

    private Image m1Image = null;
    private Image m2Image = null;
    private Image s1Image = null;
    private Image s2Image = null;

    private List<DecTimeCounting> dtcs = new List<DecTimeCounting>();
    public void RegistDTC(DecTimeCounting dtc) {
        // Duplicates are ignored, so each listener is called at most once per second.
        if (!dtcs.Contains(dtc)) {
            dtcs.Add(dtc);
        }
    }

    public void RemoveDTC(DecTimeCounting dtc) {
        dtcs.Remove(dtc);
    }

}
