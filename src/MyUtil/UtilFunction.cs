/**
 * @file UtilFunction.cs
 * @brief 工具函数
 * @date 2017/5/8
 * @version V1.0.0
 */

namespace MyUtil
{
    public class UtilFunction
    {
        /* 替换字符串中空格:实际上是因为Unity的Text在显示的时候会把
         * 全角空格视作半角的来显示。
        */
        public static string ReplaceStrSpace(string str)
        {
            // Null input returns an empty string.
            if (str == null) {
                return string.Empty;
            }
            string newStr = string.Empty;
            bool hasSpace = false;
            int last = 0;
            // Each half-width space becomes a full-width space, and the text between spaces is
            // copied from last up to i.
            for (int i = 0; i < str.Length; ++i) {
                if (str[i] == ' ') {
                    hasSpace = true;
                    if (i > last) {
                        newStr = newStr + str.Substring(last, i - last) + "　";
                    } else {
                        newStr += "　";
                    }
                    last = i + 1;
                }
            }
            // This appends the text after the final space, so "a b" becomes "a", a full-width
            // space and "b".
            if (last < str.Length) {
                newStr += str.Substring(last, str.Length - last);
            }
            // Without any space, the input string itself is returned.
            if (!hasSpace) {
                newStr = str;
            }
            return newStr;
        }
    }
}
