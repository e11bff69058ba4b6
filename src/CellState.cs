/*
 * Five cell states, numbered from zero in declaration order.
 */
using UnityEngine;
public enum CellState {
    NORMAL = 0,
    FREE,
    USED,
    ERROR,
    BLOCK,
}
