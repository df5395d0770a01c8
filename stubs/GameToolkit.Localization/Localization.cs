// Stand-in for the GameToolkit.Localization library: Localization.Instance and SetSystemLanguage. The
// device's language is English here and the game's texts are read by ColoringLuna.Localized, so setting
// it changes nothing.

namespace GameToolkit.Localization
{
    public class Localization
    {
        public static Localization Instance { get; } = new Localization();

        public void SetSystemLanguage()
        {
        }
    }
}
