namespace ConstDef
{
    /// <summary>An item of a server notice (imported by name only).</summary>
    public class NItem
    {
    }

    /// <summary>A server notice (imported by name only).</summary>
    public class NNotice
    {
    }
}
