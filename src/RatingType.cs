/// <summary>Which texts the rating popup shows.</summary>
public enum RatingType
{
    NEW_POPUP,
    UPDATE_POPUP,
}
