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
        var today = DateTime.UtcNow;
        var out2 = CreateSecurityHash(today, _Platform);
        return out2;
    }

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

    byte[] Str2ByteArr(string str)
    {
        var out2 = new byte[str.Length];
        for(var i=0; i<str.Length; ++i)
        {
            out2[i] = (byte)str[i];
        }
        return out2;
    }

    string CreateSecurityHash(DateTime today, string platform)
    {
        const string salt = "YOUR_HASH_SALT";
        int year  = today.Year;
        int month = today.Month;
        int day   = today.Day;

        var out1 = AddPartToToken(Int2Str(day),   salt);
        LogToken(out1);
        var out2 = AddPartToToken(Int2Str(month), out1);
        LogToken(out2);
        var out3 = AddPartToToken(Int2Str(year),  out2);
        LogToken(out3);
        var out4 = AddPartToToken(platform, out3);
        LogToken(out4);

        return BitConverter.ToString(_SHA1.ComputeHash(Str2ByteArr(out4))).Replace("-", string.Empty).ToLower();
    }

    string AddPartToToken(string part, string token)
    {
        var bytes = Str2ByteArr(part);
        var hash = BitConverter.ToString(_SHA1.ComputeHash(bytes)).Replace("-", string.Empty).ToLower();
        LogHash(hash);
        var out2 = "";
        for(var i=0; i<token.Length; ++i)
        {
            out2 += (char)(token[i] ^ hash[i % hash.Length]);
        }
        return out2;
    }

    void LogToken(string token)
    {
        var out2 = "";
        for (var i = 0; i < token.Length; ++i)
        {
            out2 += (int)token[i] + "-";
        }
    }

    void LogHash(string token)
    {
        var out2 = "";
        for (var i = 0; i < token.Length; ++i)
        {
            out2 += (int)token[i] + "-";
        }
    }

    public string GetPlatform()
    {
        return _Platform;
    }
}
