/*
 * Serializable holder for two int arrays, each sized to twice its requested count.
 */
using System;

[Serializable]
public class LevelBallJSON
{
    public int[] normal;
    public int[] bonus;

    public LevelBallJSON(int normalCount = 45, int bonusCount = 3)
    {
        normal = new int[normalCount * 2];
        bonus = new int[bonusCount * 2];
    }
}
