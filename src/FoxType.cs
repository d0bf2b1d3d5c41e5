/// <summary>
/// Saved under "SelectedFox" by its number, so the order must not change.
/// </summary>
public enum FoxType
{
    Vixen,
    Arctic,
    Crystal
}
