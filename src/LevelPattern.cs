/*
 * Holds one level pattern: a row count, a mirroring flag, integer grids for ground and obstacles,
 * and float grids for pins and powerups.
 */
using UnityEngine;

public class LevelPattern
{
    public int rows = 0;
    public bool canBeMirrored = true;
    public int[,] Ground;
    public int[,] Obstacles;

    public float[,] Pins;
    public float[,] Powerups;
    public LevelPattern(int newRows)
    {
        rows = newRows;
    }

    public void SetGround(int[,] newGround)
    {
        Ground = newGround;
    }
    public void SetObstacles(int[,] newObstacles)
    {
        Obstacles = newObstacles;
    }
}
