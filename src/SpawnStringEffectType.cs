/// <summary>The text effects that the board spawns.</summary>
public enum SpawnStringEffectType
{
    ItemBlockEnd,
    EffectHammer,
}
