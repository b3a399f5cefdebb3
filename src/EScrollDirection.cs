/// <summary>
/// Chooses whether a scroll runs along the horizontal or the vertical axis.
/// </summary>
public enum EScrollDirection
{
    HORIZONTAL,
    VERTICAL,
}
