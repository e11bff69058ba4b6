/*
 * Four cooking states numbered from zero in declaration order, RAW first.
 */
using UnityEngine;

public enum CookState {
    RAW = 0,
    COOKING,
    DONE,
    DESTROYED,
}
