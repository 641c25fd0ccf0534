/// <summary>The platform whose maps the map tool saves.</summary>
public enum MapPlatformType
{
    Mobile,
    Facebook,
}
