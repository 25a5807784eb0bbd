namespace VALLATIA.Portable.Model.UI
{
    /// <summary>
    /// Steps of a tool update. The values rise in step order from 1 to 100, and Error is 0.
    /// </summary>
    public enum UpdateStep
    {
        /// <summary>
        /// Zero is also the default value of an unset UpdateStep, so an uninitialised field reads
        /// as Error.
        /// </summary>
        Error = 0,

        CollectingData = 1,

        SendingRequest = 6,

        FirmwareDownload = 12,

        FirmwareWrite = 18,

        StartingCopy = 24,

        CopyingFiles = 30,

        WaitingForDeviceReboot = 36,

        RebootingDevice = 37,

        RestartingInRecoveryMode = 38,

        /// <summary>
        /// The last value; no step has a higher number.
        /// </summary>
        UpdateCompleted = 100
    }
}
