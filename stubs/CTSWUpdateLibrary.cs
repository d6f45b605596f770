// Stand-in for CTSWUpdateLibrary, the maker's software-update service. Its server cannot be had,
// so there is never an update, and asking for one does nothing.
namespace Meltazo
{
    public static class CTSWUpdateLibrary
    {
        /// <summary>True when the server offers a newer version of the software: here never.</summary>
        public static bool CheckSoftwareUpdate() => false;

        /// <summary>Starts the maker's updater; with no server there is nothing to start.</summary>
        public static void ActivateSoftwareUpdate()
        {
        }
    }
}
