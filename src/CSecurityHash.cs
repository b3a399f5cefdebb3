/*
 * Produces a hash string from the UTC date and a platform code. Starting from a fixed salt, it
 * folds in the day, month, year and platform in that order. Each step XORs the running token with
 * the lowercase hex SHA-1 of the new part. The result is the lowercase hex SHA-1 of the final
 * token, so it changes whenever the UTC date changes.
 */
using System;
using System.Text;
using System.Security.Cryptography;

public class CSecurityHash
{
    SHA1 _SHA1;
    string _Platform;

    public CSecurityHash()
    {
        _SHA1 = SHA1.Create();
        _Platform = "AND";   
    }

    public string CreateTodayHash()
    {
        return CreateSecurityHash(DateTime.UtcNow, _Platform);
    }

    /// <summary>
    /// Gives four chars, one per byte of the int in the machine's byte order; on a little-endian
    /// machine, 5 becomes chars 5, 0, 0, 0.
    /// </summary>
    string Int2Str(int number)
    {
        var bytes = BitConverter.GetBytes(number);
        var str = "";
        for(var i=0; i<bytes.Length; ++i)
        {
            str += (char)bytes[i];
        }
        return str;
    }

    /// <summary>
    /// Each char is cast to a byte, keeping only its low 8 bits.
    /// </summary>
    byte[] Str2ByteArr(string str)
    {
        var bytes = new byte[str.Length];
        for(var i=0; i<str.Length; ++i)
        {
            bytes[i] = (byte)str[i];
        }
        return bytes;
    }

    string CreateSecurityHash(DateTime today, string platform)
    {
        const string salt = "YOUR_HASH_SALT";
        int year  = today.Year;
        int month = today.Month;
        int day   = today.Day;

        var dayToken = AddPartToToken(Int2Str(day),   salt);
        LogToken(dayToken);
        var monthToken = AddPartToToken(Int2Str(month), dayToken);
        LogToken(monthToken);
        var yearToken = AddPartToToken(Int2Str(year),  monthToken);
        LogToken(yearToken);
        var platformToken = AddPartToToken(platform, yearToken);
        LogToken(platformToken);

        // Returns the 20-byte SHA-1 as 40 lowercase hex characters, with BitConverter's dashes
        // removed.
        return BitConverter.ToString(_SHA1.ComputeHash(Str2ByteArr(platformToken))).Replace("-", string.Empty).ToLower();
    }

    /// <summary>
    /// The output keeps the token's length, so every step stays as long as the salt. The
    /// 40-character hex hash repeats to cover longer tokens; a 50-char token uses hash chars 0–39
    /// and then 0–9.
    /// </summary>
    string AddPartToToken(string part, string token)
    {
        var bytes = Str2ByteArr(part);
        var hash = BitConverter.ToString(_SHA1.ComputeHash(bytes)).Replace("-", string.Empty).ToLower();
        LogHash(hash);
        var result = "";
        for(var i=0; i<token.Length; ++i)
        {
            result += (char)(token[i] ^ hash[i % hash.Length]);
        }
        return result;
    }

    void LogToken(string token)
    {
        var codes = "";
        for (var i = 0; i < token.Length; ++i)
        {
            codes += (int)token[i] + "-";
        }
    }

    void LogHash(string token)
    {
        var codes = "";
        for (var i = 0; i < token.Length; ++i)
        {
            codes += (int)token[i] + "-";
        }
    }

    public string GetPlatform()
    {
        return _Platform;
    }
}
