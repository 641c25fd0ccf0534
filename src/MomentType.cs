/// <summary>The moments that Amazon challenge missions are completed at.</summary>
public enum MomentType
{
    Clear30Level,
}
