/*
 * Initialization contract; TimeControl implements Init to locate its four digit images.
 */
using UnityEngine;

public interface GameInitializer {
    void Init();
}
