// Stand-in for the Inter.Common library, which can't be had: the initials of a category's name.
using System.Text;

namespace Inter.Common
{
    public static class CharacterTrans
    {
        // GB2312's level-1 characters are ordered by pinyin: the code where each initial begins.
        private const string Initials = "abcdefghjklmnopqrstwxyz";
        private static readonly int[] Starts = { 0xB0A1, 0xB0C5, 0xB2C1, 0xB4EE, 0xB6EA, 0xB7A2, 0xB8C1, 0xB9FE, 0xBBF7, 0xBFA6, 0xC0AC, 0xC2E8, 0xC4C3, 0xC5B6, 0xC5BE, 0xC6DA, 0xC8BB, 0xC8F6, 0xCBFA, 0xCDDA, 0xCEF4, 0xD1B9, 0xD4D1 };
        private const int LevelOneEnd = 0xD7F9;

        /// <summary>
        /// The initials in lower case: a Chinese character gives the first letter of its pinyin,
        /// letters and digits stay, the rest is dropped.
        /// </summary>
        public static string AlephToLower(string text)
        {
            Encoding gb2312 = Encoding.GetEncoding("gb2312");
            StringBuilder initials = new StringBuilder();
            foreach (char c in text)
            {
                if (c < 128)
                {
                    if (char.IsLetterOrDigit(c))
                        initials.Append(char.ToLower(c));
                    continue;
                }
                byte[] code = gb2312.GetBytes(c.ToString());
                int value = code.Length == 2 ? code[0] << 8 | code[1] : 0;
                for (int i = Starts.Length - 1; i >= 0 && value <= LevelOneEnd; i--)
                    if (value >= Starts[i])
                    {
                        initials.Append(Initials[i]);
                        break;
                    }
            }
            return initials.ToString();
        }
    }
}
