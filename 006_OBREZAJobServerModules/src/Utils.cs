/*
 * Helpers for a job module: an MD5 hex digest of a string, a text report on the assembly a module
 * object comes from, detection of the line ending a file uses, and an aligned listing of a
 * module's input parameters. The parameter listing reads each public property marked with
 * ParamDefAttribute and passes values that are lists or contain line breaks to a private helper.
 * That helper lays out the extra lines under the first one so they share its column. The date
 * format constants are used here for the assembly file time.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using OBREZA.JobServer.Plugin;
using OBREZA.JobServer.Abstract;


namespace OBREZA.JobServer.Modules
{
    internal static class Utils
    {
        public const string StandardDateFormat = "yyyy-MM-dd HH:mm:ss";
        public const string MonitorDateFormat = "MM/dd HH:mm:ss";
        public const string StepActionFail = "<fail>";
        public const string StepActionStop = "<stop>";

        internal static string CreateMD5(string input)
        {
            using (MD5 md5 = System.Security.Cryptography.MD5.Create())
            {
                // Text is encoded as ASCII before hashing, and each of the 16 hash bytes becomes
                // two uppercase hex digits, giving 32 characters.
                byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
                byte[] hash = md5.ComputeHash(inputBytes);

                StringBuilder sb = new StringBuilder();

                for (int i = 0; i < hash.Length; i++)
                    sb.Append(hash[i].ToString("X2"));

                return sb.ToString();
            }
        }

        internal static string GetModuleAssemblyInfo(object o)
        {
            string sb = string.Empty;

            Type type = o.GetType();
            AssemblyName assemblyName = type.Assembly.GetName();

            var name = assemblyName.Name;
            var version = assemblyName.Version.ToString();
            var fullName = assemblyName.FullName;
            // The code base is a file URI, so the scheme prefix is removed to get a local path;
            // when it is missing the path is empty and the file checks below fail.
            var location = assemblyName.CodeBase?.Replace("file:///", "") ?? "";

            sb += "Name: " + name + "\r\n"
                + "Version: " + version + "\r\n"
                + "FullName: " + fullName + "\r\n";

            DateTime? fileCreated = null;
            // Path and creation time are added only when the assembly file can be found on disk.
            if (File.Exists(location))
            {
                var fi = new FileInfo(location);
                fileCreated = fi.CreationTime;
                sb += "Path: " + Path.GetFullPath(location) + "\r\n";
            }

            if (fileCreated.HasValue)
                sb += "CreationTime: " + fileCreated.Value.ToString(StandardDateFormat) + "\r\n";

            return sb;
        }

        internal static string GetEOLFromFile(string path)
        {
            TextReader tr = null;

            try
            {
                tr = File.OpenText(path);

                // Only the first line break decides the result: "a\r\nb\n" gives "\r\n", and
                // "a\nb" gives "\n". A file with no line breaks returns an empty string.
                while (tr.Peek() != -1)
                {
                    char ch = (char)tr.Read();
                    if (ch == '\r' && tr.Peek() == '\n')
                        return "\r\n";
                    if (ch == '\r' || ch == '\n')
                        return ch.ToString();
                }

                return string.Empty;
            }
            catch (Exception ex)
            {
                // Any read error is rethrown with a message about EOL detection, and the original
                // exception is kept as the inner exception.
                throw new Exception("Error retrieving EOL from file: " + ex.Message, ex);
            }
            finally
            {
                if (tr != null)
                {
                    tr.Close();
                    tr.Dispose();
                }

                tr = null;
            }
        }

        internal static string GetFormattedParamtersList(ModuleBase module)
        {
            StringBuilder sb = new StringBuilder();

            var parms = new List<Tuple<string, object>>();
            var pis = module.GetType().GetProperties();
            foreach (var pi in pis)
            {
                foreach (var x in pi.GetCustomAttributes(false))
                {
                    if (x is ParamDefAttribute pa)
                    {
                        // Output parameters are left out, and the break stops a property with
                        // several matching attributes from being added twice.
                        if (pa._moduleParameter.ModuleParameterDirection != ModuleParameterDirection.Out)
                        {
                            parms.Add(new Tuple<string, object>(pi.Name, pi.GetValue(module, null)));
                            break;
                        }
                    }
                }
            }

            if (parms.Any())
            {
                // The longest name sets the padding. With names "VpnName" (7) and "Action" (6),
                // max is 7, so they get 3 and 4 dots and their values start in the same column.
                int max = parms.Max(x => x.Item1.Length);
                foreach (var parm in parms)
                {
                    var name = parm.Item1;
                    var valObj = parm.Item2;
                    var valStr = parm.Item2?.ToString();

                    if (valObj is List<string> valList)
                    {
                        GetValuesForParametersList(sb, name, valList, max, 3, int.MaxValue);
                    }
                    else if (!string.IsNullOrWhiteSpace(valStr) && Regex.IsMatch(valStr, @"[\r\n]"))
                    {
                        GetValuesForParametersList(sb, name, Regex.Split(valStr, @"[\r\n]+"), max, 3, int.MaxValue);
                    }
                    else
                    {
                        // A null value prints as the name and dots with nothing after them.
                        sb.AppendLine(name + " " + new string('.', max + 3 - name.Length) + " " + valStr);
                    }
                }
            }

            return sb.ToString();
        }

        private static void GetValuesForParametersList(
            StringBuilder sb,
            string name,
            IEnumerable<string> values,
            int maxlen,
            int minDotCount,
            int maxLinesToShow)
        {
            int lineNo = 0;

            foreach (string v in values)
            {
                lineNo++;

                // The first value follows the name and dots. Later values are indented by maxlen +
                // minDotCount + 1 spaces plus one more, which is the width of "name dots " and
                // lines them up under the first value.
                if (lineNo == 1)
                    // Start of value list: we add the parameter name to the start of list
                    sb.AppendLine(name + " " + new string('.', maxlen + minDotCount - name.Length) + " " + v);

                else if (lineNo <= maxLinesToShow)
                    // Values 2..n: we line up values at start of value list
                    sb.AppendLine(new string(' ', maxlen + minDotCount + 1) + " " + v);
            }

            // The count of lines that were skipped goes on one summary line. An empty sequence or
            // one within the limit makes this zero or negative, so nothing is added.
            var linesNotShown = lineNo - maxLinesToShow;
            if (linesNotShown > 0)
                sb.AppendLine(string.Format("{0} (plus {1} line(s) not shown)", new string(' ', maxlen + minDotCount + 1), linesNotShown));
        }
    }
}
