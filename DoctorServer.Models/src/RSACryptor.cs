/*
 * Plain holder for two key strings; it performs no encryption or decryption itself.
 */
using System.Security.Cryptography;

namespace DoctorServer.Models
{
    public class RSACryptor
    {
        public string PrivateKeyXML { get; set; }
        public string PublicKeyPEM { get; set; }
    }
}
