// Stand-in for the GameToolkit.Localization library: Localization.Instance and SetSystemLanguage, which
// takes the device's language (English on this machine) as the current language.
using UnityEngine;

namespace GameToolkit.Localization
{
    public class Localization
    {
        public static Localization Instance { get; } = new Localization();

        public SystemLanguage CurrentLanguage { get; private set; }

        public void SetSystemLanguage()
        {
            CurrentLanguage = Application.systemLanguage;
        }
    }
}
