namespace VALLATIA.Cloning.Controller.ToolUpdate.States
{
    /// <summary>
    /// Steps of a tool update. The values rise in step order from 1 to 100, and Error is 0.
    /// </summary>
    public enum UpdateStatus
    {
        /// <summary>
        /// Zero is also the default value of an unset UpdateStatus, so an uninitialised field reads
        /// as Error.
        /// </summary>
        Error = 0,

        CollectingData = 1,

        SendingRequest = 6,

        DownloadingUpdate = 12,

        SendingAcknowledgment = 18,

        StartingCopy = 24,

        CopyingFiles = 30,

        WaitingForDeviceReboot = 36,

        /// <summary>
        /// The last value; no step has a higher number.
        /// </summary>
        UpdateCompleted = 100
    }
}
