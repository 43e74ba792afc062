using System;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using DoctorServer.Models;
using MongoDB.Bson;

namespace DoctorServer.Utilities
{
    /// <summary>
    /// Shared helpers for text, names, dates, HTTP calls and RSA used by the repositories and the
    /// webhook service.
    /// </summary>
    public static class Utilities
    {
        /// <summary>
        /// One client for the whole process, so sockets are reused instead of exhausted.
        /// </summary>
        private static readonly HttpClient httpClient = new HttpClient();

        /// <summary>
        /// POSTs json as application/json in UTF-8 and returns the reply body. A non-empty key is
        /// sent in the Constants.APIHL7_KEYNAME ("ApiKey") header. Throws on a network error or a
        /// non-2xx status, so it never returns null.
        /// </summary>
        public static string PostJsonString(string url, string json, string key)
        {
            using (var request = new HttpRequestMessage(HttpMethod.Post, url))
            {
                request.Content = new StringContent(json ?? "", Encoding.UTF8, "application/json");
                if (!string.IsNullOrEmpty(key))
                {
                    request.Headers.TryAddWithoutValidation(Constants.APIHL7_KEYNAME, key);
                }
                using (var response = httpClient.SendAsync(request).ConfigureAwait(false).GetAwaiter().GetResult())
                {
                    response.EnsureSuccessStatusCode();
                    return response.Content.ReadAsStringAsync().ConfigureAwait(false).GetAwaiter().GetResult();
                }
            }
        }

        /// <summary>
        /// Base64 of the UTF-8 bytes of text; null gives "".
        /// </summary>
        public static string Base64Encode(string text)
        {
            return string.IsNullOrEmpty(text) ? "" : Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        /// <summary>
        /// Reverses Base64Encode. Null or empty gives ""; invalid base64 throws FormatException.
        /// </summary>
        public static string Base64Decode(string base64)
        {
            return string.IsNullOrEmpty(base64) ? "" : Encoding.UTF8.GetString(Convert.FromBase64String(base64));
        }

        /// <summary>
        /// Address, WardName, DistrictName and ProvinceName joined with ", ", skipping empty parts.
        /// A null patient gives "".
        /// </summary>
        public static string GetPatientAddressFull(Patient patient)
        {
            if (patient == null) return "";
            var parts = new[] { patient.Address, patient.WardName, patient.DistrictName, patient.ProvinceName };
            return string.Join(", ", parts.Where(p => !string.IsNullOrWhiteSpace(p)).Select(p => p.Trim()));
        }

        /// <summary>
        /// Removes Vietnamese diacritics and keeps letter case, for search text. For example,
        /// "Nguyễn Văn Đức" gives "Nguyen Van Duc". Null gives "", so callers can chain ToUpper.
        /// Also callable as an extension, text.ConvertStringTextToUnsign().
        /// </summary>
        public static string ConvertStringTextToUnsign(this string text)
        {
            if (string.IsNullOrEmpty(text)) return "";
            // A lookup table rather than Unicode normalization, which does nothing where .NET runs
            // in globalization-invariant mode. Combining marks from decomposed input are dropped.
            var sb = new StringBuilder(text.Length);
            foreach (var c in text)
            {
                if (CharUnicodeInfo.GetUnicodeCategory(c) == UnicodeCategory.NonSpacingMark) continue;
                int i = VietnameseSigned.IndexOf(c);
                sb.Append(i >= 0 ? VietnameseUnsigned[i] : c);
            }
            return sb.ToString();
        }

        private const string VietnameseSigned = "àáảãạăằắẳẵặâầấẩẫậèéẻẽẹêềếểễệìíỉĩịòóỏõọôồốổỗộơờớởỡợùúủũụưừứửữựỳýỷỹỵđ"
            + "ÀÁẢÃẠĂẰẮẲẴẶÂẦẤẨẪẬÈÉẺẼẸÊỀẾỂỄỆÌÍỈĨỊÒÓỎÕỌÔỒỐỔỖỘƠỜỚỞỠỢÙÚỦŨỤƯỪỨỬỮỰỲÝỶỸỴĐ";
        private const string VietnameseUnsigned = "aaaaaaaaaaaaaaaaaeeeeeeeeeeeiiiiiooooooooooooooooouuuuuuuuuuuyyyyyd"
            + "AAAAAAAAAAAAAAAAAEEEEEEEEEEEIIIIIOOOOOOOOOOOOOOOOOUUUUUUUUUUUYYYYYD";

        /// <summary>
        /// Same as ConvertStringTextToUnsign.
        /// </summary>
        public static string NonUnicode(string text)
        {
            return ConvertStringTextToUnsign(text);
        }

        /// <summary>
        /// Year of birth, or 0 when dob is null. A UTC value is first turned into server local
        /// time, so a local-midnight 1 January read back as UTC keeps its year.
        /// </summary>
        public static int GetYOB(DateTime? dob)
        {
            if (!dob.HasValue) return 0;
            return (dob.Value.Kind == DateTimeKind.Utc ? dob.Value.ToLocalTime() : dob.Value).Year;
        }

        /// <summary>
        /// Age in whole years today, one less before this year's birthday.
        /// </summary>
        public static int GetAge(DateTime dob)
        {
            int age = DateTime.Now.Year - dob.Year;
            if (DateTime.Now.Date < dob.Date.AddYears(age)) age--;
            return age;
        }

        /// <summary>
        /// dob as "dd/MM/yyyy", the DOBString layout, converted to local time like GetYOB; null
        /// gives "".
        /// </summary>
        public static string UpdateDOBToDOBString(DateTime? dob)
        {
            if (!dob.HasValue) return "";
            var local = dob.Value.Kind == DateTimeKind.Utc ? dob.Value.ToLocalTime() : dob.Value;
            return local.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// True when id is a 24-digit hex ObjectId, so ObjectId.Parse will not throw.
        /// </summary>
        public static bool ValidObjectId(string id)
        {
            return !string.IsNullOrEmpty(id) && ObjectId.TryParse(id, out _);
        }

        /// <summary>
        /// Family name (Họ): the first word of a Vietnamese full name, "Nguyễn" in "Nguyễn Văn An".
        /// A single word is taken as this part, so name displays that start from it stay non-empty.
        /// </summary>
        public static string GetFirstName(string fullName)
        {
            var words = SplitName(fullName);
            return words.Length > 0 ? words[0] : "";
        }

        /// <summary>
        /// Middle name (Tên đệm): the words between the first and the last, "Văn" in
        /// "Nguyễn Văn An" and "Thị Minh" in "Lê Thị Minh Anh"; "" for fewer than three words.
        /// </summary>
        public static string GetMiddleName(string fullName)
        {
            var words = SplitName(fullName);
            return words.Length > 2 ? string.Join(" ", words, 1, words.Length - 2) : "";
        }

        /// <summary>
        /// Given name (Tên): the last word, "An" in "Nguyễn Văn An"; "" for fewer than two words.
        /// </summary>
        public static string GetLastName(string fullName)
        {
            var words = SplitName(fullName);
            return words.Length > 1 ? words[words.Length - 1] : "";
        }

        private static string[] SplitName(string fullName)
        {
            return (fullName ?? "").Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// length random letters and digits, without look-alikes such as 0/O and 1/l/I, from a
        /// cryptographic generator; safe in a URL. A length below 1 gives "".
        /// </summary>
        public static string RandomPasswordGenerator(int length = 8)
        {
            const string chars = "ABCDEFGHJKLMNPQRSTUVWXYZabcdefghijkmnopqrstuvwxyz23456789";
            var sb = new StringBuilder();
            var buffer = new byte[1];
            using (var rng = RandomNumberGenerator.Create())
            {
                while (sb.Length < length)
                {
                    rng.GetBytes(buffer);
                    // Bytes at or above the largest multiple of chars.Length are skipped, so
                    // every character is equally likely.
                    if (buffer[0] >= 256 - 256 % chars.Length) continue;
                    sb.Append(chars[buffer[0] % chars.Length]);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// SOS level of an observation by its type's SOSRange: the highest level whose condition
        /// matches, or 0 when none does or SOSRange is empty. SOSRange holds "level:condition"
        /// entries separated by ';', '|' or line breaks, for example "1:>=96;2:94-95;3:&lt;94". A
        /// numeric condition ("a-b" inclusive, "&lt;x", "&lt;=x", "&gt;x", "&gt;=x" or a number) is
        /// tested on ValueInteger; any other text is compared, ignoring case, with ValueBoolean
        /// ("true"/"false"), each of ValueSelections and ValueString.
        /// </summary>
        public static int SOSRangeToValue(HisObservation observation, string sosRange)
        {
            if (observation == null || string.IsNullOrWhiteSpace(sosRange)) return 0;
            decimal value = 0;
            bool hasNumber = observation.ValueInteger.HasValue && TryParseNumber(observation.ValueInteger.Value.ToString(CultureInfo.InvariantCulture), out value);
            int result = 0;
            foreach (var entry in sosRange.Split(new[] { ';', '|', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var pair = entry.Split(new[] { ':' }, 2);
                int level;
                if (pair.Length < 2 || !int.TryParse(pair[0].Trim(), out level) || level <= result) continue;
                var text = pair[1].Trim();
                bool? numeric = hasNumber ? NumericMatch(text, value) : null;
                bool match = numeric ?? ((observation.ValueBoolean.HasValue && string.Equals(text, observation.ValueBoolean.Value.ToString(), StringComparison.OrdinalIgnoreCase))
                    || (observation.ValueSelections != null && observation.ValueSelections.Any(s => string.Equals(text, s, StringComparison.OrdinalIgnoreCase)))
                    || string.Equals(text, observation.ValueString?.Trim(), StringComparison.OrdinalIgnoreCase));
                if (match) result = level;
            }
            return result;
        }

        /// <summary>
        /// Whether v meets a numeric condition, or null when the condition is not numeric.
        /// </summary>
        private static bool? NumericMatch(string condition, decimal v)
        {
            var c = condition.Replace(" ", "").Replace(',', '.');
            decimal a, b;
            foreach (var op in new[] { "<=", ">=", "<", ">" })
            {
                if (!c.StartsWith(op, StringComparison.Ordinal)) continue;
                if (!TryParseNumber(c.Substring(op.Length), out a)) return null;
                return op == "<=" ? v <= a : op == ">=" ? v >= a : op == "<" ? v < a : v > a;
            }
            if (TryParseNumber(c, out a)) return v == a;
            int dash = c.Length > 1 ? c.IndexOf('-', 1) : -1;
            if (dash > 0 && TryParseNumber(c.Substring(0, dash), out a) && TryParseNumber(c.Substring(dash + 1), out b)) return v >= a && v <= b;
            return null;
        }

        private static bool TryParseNumber(string s, out decimal n)
        {
            return decimal.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out n);
        }

        /// <summary>
        /// RSA-encrypts the UTF-8 text with PKCS#1 v1.5 padding under an XML key
        /// (RSACryptoServiceProvider.FromXmlString) and gives standard base64. Returns false, with
        /// cipherText "", on a bad key or a text too long for the key (53 bytes for 512 bits).
        /// </summary>
        public static bool RSAEncrypt(string publicKeyXml, string plainText, out string cipherText)
        {
            cipherText = "";
            try
            {
                using (var rsa = new RSACryptoServiceProvider())
                {
                    rsa.FromXmlString(publicKeyXml);
                    cipherText = Convert.ToBase64String(rsa.Encrypt(Encoding.UTF8.GetBytes(plainText ?? ""), false));
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Reverses RSAEncrypt with the private XML key. Returns false, with plainText "", on a bad
        /// key, invalid base64, or a value not encrypted for this key or not UTF-8 text.
        /// </summary>
        public static bool RSADecrypt(string privateKeyXml, string cipherText, out string plainText)
        {
            plainText = "";
            try
            {
                using (var rsa = new RSACryptoServiceProvider())
                {
                    rsa.FromXmlString(privateKeyXml);
                    // Strict UTF-8, so the bytes of a wrong key or value fail here even where
                    // the padding check lets them through, as Mono's sometimes does.
                    plainText = new UTF8Encoding(false, true).GetString(rsa.Decrypt(Convert.FromBase64String(cipherText.Trim()), false));
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// RSADecrypt for a base64 value that came through a URL with its '/' replaced. '%' escapes
        /// are decoded, a space (a '+' decoded from a query string) and '_' are turned back into
        /// '+' and '/', and missing '=' padding is added. '-' is read as '/' when a '+' is present
        /// (only '/' was replaced); otherwise as '+' (base64url), then as '/' if that fails.
        /// </summary>
        public static bool RSADecryptNoSlash(string privateKeyXml, string cipherText, out string plainText)
        {
            plainText = "";
            if (string.IsNullOrWhiteSpace(cipherText)) return false;
            var s = Uri.UnescapeDataString(cipherText.Trim()).Replace(' ', '+').Replace('_', '/');
            s = s.PadRight(s.Length + (4 - s.Length % 4) % 4, '=');
            if (s.Contains("+")) return RSADecrypt(privateKeyXml, s.Replace('-', '/'), out plainText);
            return RSADecrypt(privateKeyXml, s.Replace('-', '+'), out plainText)
                || (s.Contains("-") && RSADecrypt(privateKeyXml, s.Replace('-', '/'), out plainText));
        }
    }
}
