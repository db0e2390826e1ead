// Stand-in for the job server's SDK: formatting helpers shared by the server and its clients.
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace OBREZA.JobServer.Abstract
{
    public static class Extensions
    {
        /// <summary>
        /// Type and message of the exception and of each inner exception, then the stack trace.
        /// </summary>
        public static string PrettyException(this Exception ex)
        {
            if (ex == null) return string.Empty;
            var sb = new StringBuilder();
            for (var e = ex; e != null; e = e.InnerException)
            {
                sb.AppendLine((e == ex ? "" : "---> ") + e.GetType().FullName + ": " + e.Message);
            }
            if (!string.IsNullOrEmpty(ex.StackTrace))
            {
                sb.AppendLine().Append(ex.StackTrace);
            }
            return sb.ToString().TrimEnd();
        }

        /// <summary>
        /// Fixed width gives "hh:mm:ss", with a "d." prefix from one day on. Otherwise the units
        /// that are not zero are written out, such as "3m 4s" or "2d 0h 5m 0s"; a zero span gives "0s".
        /// </summary>
        public static string FormatElapsedTime(this TimeSpan ts, bool fixedWidth = true)
        {
            if (ts < TimeSpan.Zero) ts = ts.Negate();
            if (fixedWidth)
            {
                return (ts.Days > 0 ? ts.Days + "." : "") + ts.ToString(@"hh\:mm\:ss");
            }
            var parts = new[] { (ts.Days, "d"), (ts.Hours, "h"), (ts.Minutes, "m"), (ts.Seconds, "s") }
                .SkipWhile(x => x.Item1 == 0).Select(x => x.Item1 + x.Item2).ToList();
            return parts.Count == 0 ? "0s" : string.Join(" ", parts);
        }

        /// <summary>
        /// The [Description] text of an enum value, or its name when it has none.
        /// </summary>
        public static string Description(this Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            var attr = field?.GetCustomAttributes(typeof(DescriptionAttribute), false).FirstOrDefault() as DescriptionAttribute;
            return attr?.Description ?? value.ToString();
        }
    }
}
