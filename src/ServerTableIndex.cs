/// <summary>The index of each season event in the server's event table.</summary>
public enum ServerTableIndex
{
    BlackFriday = 1,
    Christmas = 2,
}
