using System;

namespace Meltazo {
    /// <summary>
    /// The list of feature pages that MainWindow shows, one entry for each MeltazoFeaturesID.
    /// </summary>
    public class MeltazoFeaturesList {
        public static readonly int TotalMeltazoFeaturesPage = Enum.GetValues(typeof(MeltazoFeaturesID)).Length;
    }
}
