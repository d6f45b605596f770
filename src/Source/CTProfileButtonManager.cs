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
    public enum NorvoniaProfileType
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
    public struct NorvoniaProfileInfo
    {
        public NorvoniaProfileType ProfileType;
        public String ProfileFileName;
        public String DisplayName;
    }
    #endregion
}
