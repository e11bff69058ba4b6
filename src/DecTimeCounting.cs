/*
 * Callback contract that TimeControl invokes for every second it counts down.
 */
using UnityEngine;

public interface DecTimeCounting {
    void OnDecTimingCount();
}
