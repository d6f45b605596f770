/*
 * Defines a two-way profile type and a record that pairs a profile's type with its file name and
 * the name shown to the user.
 */
using System;
using System.Windows.Controls;
using CTLib;

namespace Meltazo
{
    #region PROFILE ENUMERATION
    //================================================================================
    // PROFILE ENUMERATION =
    //================================================================================
    /// <summary>
    /// Profile type
    /// </summary>
    public enum MeltazoProfileType
    {
        ProfileTypeStandard,
        ProfileTypeCustom
    }
    #endregion

    #region PROFILE STRUCTURE
    //================================================================================
    // PROFILE STRUCTURE =
    //================================================================================        
    /// <summary>
    /// Profile info 
    /// </summary>
    public struct MeltazoProfileInfo
    {
        /// <summary>
        /// Tells standard profiles from custom ones.
        /// </summary>
        public MeltazoProfileType ProfileType;
        /// <summary>
        /// File the profile is stored in; DisplayName is kept separate, so the shown name need not
        /// match the file.
        /// </summary>
        public String ProfileFileName;
        public String DisplayName;
    }
    #endregion
}
