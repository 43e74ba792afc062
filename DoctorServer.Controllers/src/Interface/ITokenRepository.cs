using DoctorServer.Models;
using DoctorServer.Models.Authentications;
using System.IdentityModel.Tokens.Jwt;
using System.Threading.Tasks;

namespace DoctorServer.Controllers.Interface
{
    public interface ITokenRepository
    {
        /// <summary>
        /// Every method except ValidateSharePrescription returns a Task and must be awaited.
        /// </summary>
        Task<Token> Login(LoginModel model);
        Task<Token> TokenLogin(string info1, string info2);
        Task<Token> LoginOnly(LoginModel model);
        Task<bool> Logout(string token);
        Task<bool> Validate(string token);
        Task<bool> ExistEmailInMSA(string email);
        /// <summary>
        /// Synchronous, and returns the JwtSecurityToken itself rather than a bool, so callers read
        /// claims from it directly.
        /// </summary>
        JwtSecurityToken ValidateSharePrescription(string token);
        Task<Token> GetShareToken(string id);
        /// <summary>
        /// Values of the current request, such as the practice id.
        /// </summary>
        RequestProperties RequestProperties { get; }
    }
}
