/// <summary>A cell of the puzzle board.</summary>
public class BoardPosition
{
    public int x;
    public int y;

    public BoardPosition(int x, int y)
    {
        this.x = x;
        this.y = y;
    }
}
