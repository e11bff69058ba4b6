/*
 * Sound identifiers numbered from zero; TimeControl plays COUNT_DOWN on each tick reaching ten or
 * below.
 */
using UnityEngine;

public enum SoundEnum {
    CLICK_BUTTON = 0,
    SWITCH_PAGE,
    PUT_FOOD,
    WARNING,
    INC_SCORE,
    COUNT_DOWN,
    CUSTOM_COME,
    CUSTOM_LEAVE,
    GAME_FAIL,
    GAME_SUCCESS,
    COMBO,
    CAT_SHOW,
    CAT_CLICK,
    CAT_BACK,
    FIRE_SHOW,
    FIRE_CLICK,
    READY_GO,
}
