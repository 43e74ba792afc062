namespace DoctorServer.Models
{
    /// <summary>
    /// Cash is 0, so an unset payment method reads as Cash.
    /// </summary>
    public enum PrescriptionPaymentMethod
    {
        /// <summary>
        /// Mua trực tiếp
        /// </summary>
        Cash = 0,
        /// <summary>
        /// Mua qua tài khoản y tế
        /// </summary>
        BankAccount = 1,
        /// <summary>
        /// miễn phí
        /// </summary>
        Free = 2
    }
}
