using UnityEngine;

/// <summary>The revision the build was made from, kept in Resources/revision.</summary>
public class BuildNumber
{
    public static string GetSVNRevision()
    {
        TextAsset revision = Resources.Load<TextAsset>("revision");
        return revision != null ? revision.text.Trim() : "unknown";
    }
}
