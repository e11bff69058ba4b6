/*
 * Game-wide tuning values: image hit-test alpha, grid cell size, combo values, and section-button
 * size and spacing.
 */
using UnityEngine;

public static class Config
{
    /// <summary>
    /// Opaque white and fully transparent white, differing only in alpha.
    /// </summary>
    public static readonly Color fillColor = new Color(1, 1, 1, 1);
    public static readonly Color emptyColor = new Color(1, 1, 1, 0);
    public static float alphaThreshold = 0.5f;
    public const float CELL_X = 90;
    public const float CELL_Y = 90;

    public static int COMBO_MAX = 10;
    public static int COMBO_SINGLE_SCORE = 2;

    public static float section_button_x = 100;
    public static float section_button_y = 105;
    public static float section_space_x = 20;
    public static float section_space_y = 26;
}
