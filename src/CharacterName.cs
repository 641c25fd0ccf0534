/// <summary>The characters whose effects the animations play.</summary>
public enum CharacterName
{
    Gretel,
    Witch,
}
