// Namespaces of the server's definitions that the files import by name; nothing in them is used.
namespace ServerConstDef
{
    public static class ServerConst
    {
    }
}

namespace ServerCustomDef
{
    public static class ServerCustom
    {
    }
}

namespace KeyDefine
{
    public static class Keys
    {
    }
}

namespace GoogleSheetAchieveDefine
{
    /// <summary>The ids of the Google Play achievements (imported by name only).</summary>
    public static class GooglePlusAchievementIDs
    {
    }
}
