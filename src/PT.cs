using System;
using System.Text;

namespace CS {
    public class PT {


        //字符串转base64（UTF-8）
        public static string Str_B64(string str) {
            // Throws ArgumentNullException for null.
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(str));
        }
        //base64转字符串（UTF-8）
        public static string B64_Str(string b64) {
            // Throws FormatException for text that is not valid base64.
            return Encoding.UTF8.GetString(Convert.FromBase64String(b64));
        }

    }
}
