using System.Windows.Controls;

namespace Meltazo
{
    /// <summary>
    /// The base of the feature pages that MainWindow navigates to: it resets them when the device
    /// changes and hands them each device event of their group.
    /// </summary>
    public class MeltazoPage : Page
    {
        /// <summary>Reads the page's controls from the device; AUpdateNow is true for the page shown.</summary>
        public virtual void ResetPage(bool AUpdateNow)
        {
        }

        /// <summary>A device value of the group (MeltazoControlID / 100) changed.</summary>
        public virtual void UpdateFeature(MeltazoGroupID AGroupID, MeltazoControlID AID, bool AUpdateNow)
        {
        }

        public virtual void UnloadPage()
        {
        }
    }
}
