using System.Collections.Generic;

/// <summary>
/// The level being played (main), and the server's per-level data: the stars needed to open the
/// episode that a level starts.
/// </summary>
public class MapData
{
    public class ServerGameData
    {
        public int res_star;
    }

    public const int LEVEL_NORMAL_COUNT_PER_EPISODE = 15;
    public const int BONUS_LEVEL_GID_HEADER = 100000;

    public static MapData main;
    public static Dictionary<int, ServerGameData> dicServerGameData = new Dictionary<int, ServerGameData>();

    public int gid;
    public int episode;
    public MapGameType mapGameType = MapGameType.Normal;
    public int moveCount;
    public int orgMoveCount;
    public int reducingMoveCount;

    public MapData(int gid)
    {
        this.gid = gid;
        episode = (gid - 1) / LEVEL_NORMAL_COUNT_PER_EPISODE + 1;
    }
}
