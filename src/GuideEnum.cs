/*
 * Guide identifiers numbered from one, so no member equals zero.
 */
using UnityEngine;

public enum GuideEnum {
    GUIDE_ROOKIE = 1,
    GUIDE_GOLDEN,
    GUIDE_CAT,
    GUIDE_FIRE,
}
