/*
 * Groups shared float and integer constants and several enums into one class with no behavior of
 * its own.
 */
using UnityEngine;
using System;


public class DEF
{
    /// <summary>
    /// Multiplying radians by this gives degrees: PI/2 radians times about 57.2958 gives 90.
    /// </summary>
    public const float RAD_TO_DEG = 180 / (float)System.Math.PI;
    public const float ZERO = 0.0000001f;
    public const int X = 0;
    public const int Y = 1;
    public const int Z = 2;
    public const int WIDTH = 0;
    public const int HEIGHT = 1;
    public const int W = 0;
    public const int H = 1;
    public const int SX = 0;
    public const int SY = 1;
    public const int EX = 2;
    public const int EY = 3;
    public const int LEFT = 0, TOP = 1, RIGHT = 2, BOTTOM = 3;
    /// <summary>
    /// These short names carry the same values as LEFT, TOP, RIGHT and BOTTOM, and also match SX,
    /// SY, EX and EY.
    /// </summary>
    public const int L = 0, T = 1, R = 2, B = 3;


    public enum MAKE_WAY
    {
        AUTO = 0,
        MANUAL = 1
    }


    public enum VectorDirection
    {
        None,
        Up,
        Right,
        Forward
    }

    public enum WGO_LEVEL
    {
        /// <summary>
        /// UNKNOWN is the first member of each of these three enums, so it is their default value.
        /// </summary>
        UNKNOWN,
        ROOT,
        CONTAINER_ROOT,
        PARENT,
        CHILD,
        ALL,
    }

    public enum WGO_SUB_TYPE
    {
        UNKNOWN,
        NORMAL_PLANE,
        SCRETCH_PLANE,
        BUTTON,
    }

    public enum WGO_TYPE
    {
        UNKNOWN,
        IMAGE,
        UI,
    }
}
