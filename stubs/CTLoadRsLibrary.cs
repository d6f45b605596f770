// Stand-in for CTLoadRsLibrary, the maker's resource-language selector. It shows no window: the
// choice is the language in use, so nothing is loaded and no restart is needed.
using System;

namespace Meltazo
{
    public static class CTLoadRsLibrary
    {
        /// <summary>0 when the user made a choice (negative on error); ALoadLanguageRes is 1 when a
        /// new language was chosen, which the program loads on its next start.</summary>
        public static int CTLaunchResourceLanguageSelector(IntPtr AOwner, string AResourcePath, string ATitle, string AMessage, string AOptions, ref int ALoadLanguageRes)
        {
            ALoadLanguageRes = 0;
            return 0;
        }
    }
}
