/*
 * Builds an uppercase letter string from text by encoding each character in GB2312 and mapping its
 * two-byte code to a letter through ascending thresholds. Codes below the first threshold give
 * "*", and characters outside the table or not encoded as two bytes give "* ".
 */
using System;
using System.Text;

namespace Velvetro.COMMON.Core
{
    /// <summary>
    /// 获取首字母(拼音)
    /// </summary>
    public class FirstLetter
    {
        /// <summary>
        /// 获取汉字串的首字母(拼音)
        /// </summary>
        public static string GetFirstLetters(string str)
        {
            string result = "";
            // Each input character adds one output piece, so a null str throws here.
            foreach (char c in str)
            {
                result = result + GetSingleFirstLetter(c.ToString());
            }

            // Uppercasing leaves the "*" and "* " markers unchanged.
            return result.ToUpper();
        }

        /// <summary>
        /// 获取单个汉字的首字母(拼音)
        /// </summary>
        private static string GetSingleFirstLetter(string str)
        {
            byte[] array = System.Text.Encoding.GetEncoding("GB2312").GetBytes(str);
            try
            {
                // A single-byte encoding, such as an ASCII letter, leaves array with one element,
                // so array[1] throws and the catch returns "* ".
                int i = array[0] * 256 + array[1];
                // The checks run in ascending order, so the first threshold above i picks the
                // letter, and each code belongs to the range that ends at the next threshold.
                if (i < 45217) return "*";
                if (i < 45253) return "a"; 
                if (i < 45761) return "b"; 
                if (i < 46318) return "c"; 
                if (i < 46826) return "d";
                if (i < 47010) return "e";
                if (i < 47297) return "f";
                if (i < 47614) return "g";
                if (i < 48119) return "h";
                if (i < 49062) return "j"; 
                if (i < 49324) return "k";
                if (i < 49896) return "l";
                if (i < 50371) return "m";
                if (i < 50614) return "n";
                if (i < 50622) return "o";
                if (i < 50906) return "p";
                if (i < 51387) return "q";
                if (i < 51446) return "r";
                if (i < 52218) return "s";
                if (i < 52698) return "t";
                if (i < 52980) return "w";
                if (i < 53689) return "x";
                if (i < 54481) return "y";
                if (i< 55290) return "z";

                return "* ";
            }
            catch (Exception)
            {
                return "* ";
            }
         }
    }


}
