// Stand-in for the right-to-left text plug-in (RTLService.RTL); written from the project's calls.
using System.Linq;
using System.Text;

namespace RTLService
{
    public static class RTL
    {
        public enum NumberFormat { KEEP }

        // Display order for right-to-left text: each line's characters reversed, runs of digits kept in reading order.
        public static string Convert(string text, NumberFormat numbers, bool option)
        {
            if (text == null) return null;
            return string.Join("\n", text.Split('\n').Select(line =>
            {
                var sb = new StringBuilder();
                for (int i = line.Length - 1; i >= 0; i--)
                {
                    if (!char.IsDigit(line[i])) { sb.Append(line[i]); continue; }
                    int end = i;
                    while (i > 0 && char.IsDigit(line[i - 1])) i--;
                    sb.Append(line, i, end - i + 1);
                }
                return sb.ToString();
            }));
        }
    }
}
