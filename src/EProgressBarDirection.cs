/// <summary>
/// Chooses whether a progress bar runs horizontally or vertically.
/// </summary>
public enum EProgressBarDirection
{
    HORIZONTAL,
    VERTICAL,
}
