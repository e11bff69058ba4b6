/*
 * Contract for objects that are paused or resumed by a flag.
 */
using UnityEngine;
public interface Pauser {
    void Pause(bool boPause);
}
