namespace DoctorServer.Models.Request
{
    /// <summary>
    /// NoProcess is 0, so an unset receiving status reads as NoProcess.
    /// </summary>
    public enum ReceivingStatus
    {
        NoProcess = 0,
        Received = 1,
        Denied = 2
    }

    /// <summary>
    /// loại cận lâm sàng
    /// </summary>
    public enum ServiceType
    {
        Clinical = 1,
        SubClinical = 2
    }
}
