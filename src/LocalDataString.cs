/// <summary>The preference key of each StringIndex: a stable key of the index's own name.</summary>
public class LocalDataString
{
    public static string GetString(StringIndex index)
    {
        return index.ToString();
    }
}
