/// <summary>
/// Holds one achievement ID as a const string, copied into each caller.
/// </summary>
public static class ColoringLuna_GPGSIds
{
    public const string achievement_save_game = "YOUR_ACHIEVEMENT_ID";
}
