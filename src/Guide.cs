/*
 * Contract for a guide started with a cover mask, then updated.
 */
using UnityEngine;

public interface Guide {
    void StartGuide(GuideCoverMask coverMask);
    void Update();
    void ChangeFrameOutside();
}
