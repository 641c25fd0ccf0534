using UnityEngine;

/// <summary>
/// The puzzle board of the level in play. The board itself is not part of these scripts: main
/// is null while no board is shown, and only the slot positions that the tutorials point at are
/// kept here.
/// </summary>
public class BoardManager : MonoBehaviour
{
    public static BoardManager main;

    public float slotSize = 80f;
    public int width = 9;
    public int height = 9;

    /// <summary>The world position of the slot at column x and row y, counted from the top left.</summary>
    public Vector3 GetSlotPosition(int x, int y)
    {
        return transform.position + new Vector3((x - (width - 1) / 2f) * slotSize, ((height - 1) / 2f - y) * slotSize, 0);
    }
}
