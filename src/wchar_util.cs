/*
 * Helpers for zero-terminated UTF-16 buffers such as szw_tj's char fields: to_string copies up to
 * the first zero, and wcslen counts the chars before it.
 */
namespace pckcsj_student
{
    public static class wchar_util
    {
        // 以 0 结尾的宽字符串
        public static unsafe string to_string(char* s)
        {
            return new string(s);
        }
        public static unsafe int wcslen(char* s)
        {
            int n = 0;
            while (s[n] != (char)0)
            {
                n++;
            }
            return n;
        }
    }
}
