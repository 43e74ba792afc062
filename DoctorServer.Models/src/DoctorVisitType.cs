namespace DoctorServer.Models
{
    /// <summary>
    /// No 0 member, so an unset type matches none of the five.
    /// </summary>
    public enum DoctorVisitType
    {
        ShareDoctor = 1, /// chia sẻ đến cá nhân
        ShareGroup = 2, /// chia sẻ đến 1 nhóm
        OldVisited = 3,  /// ca đã khám 1 số lần hoặc hết hiệu lực
        ShareLink = 4, /// chia sẻ trực tiếp bằng link
        IsLinkAccount = 5 /// đã link tài khoản (1 bệnh nhân - nhiều hồ sơ)
    }
}
