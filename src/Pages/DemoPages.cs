namespace Meltazo
{
    /// <summary>The Sound Blaster upgrade page: its title and description.</summary>
    public partial class SBUpgradeDemoPage : MeltazoPage
    {
        public SBUpgradeDemoPage()
        {
            InitializeComponent();
        }
    }

    /// <summary>The Sound Blaster gaming page: its title and description.</summary>
    public partial class SBGamingDemoPage : MeltazoPage
    {
        public SBGamingDemoPage()
        {
            InitializeComponent();
        }
    }
}
