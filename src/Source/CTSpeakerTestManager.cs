namespace Meltazo
{    
    #region SPEAKER TEST ENUMERATION
    /// <summary>
    /// Speaker test status id
    /// </summary>
    public enum SpeakerTestStatusID
    {
        /// <summary>
        /// Test is enabled
        /// </summary>
        SpeakerTestEnable = 0,
        /// <summary>
        /// Test is disabled
        /// </summary>
        SpeakerTestDisable,
        /// <summary>
        /// Test in ready state
        /// </summary>
        SpeakerTestReady,
        /// <summary>
        /// Test Started
        /// </summary>
        SpeakerTestStarted,
        /// <summary>
        /// Test Ended
        /// </summary>
        SpeakerTestEnded
    };
    #endregion   
}
