// Runs one module through the host part (stubs/JobServer/Plugin/ModuleHost.cs) and prints what comes back:
//   mono RunModule.exe <module name or Guid> Name=value ...
// A name given more than once makes a list, one value a line. Ctrl+C asks the module to stop.
using System;
using System.Collections.Generic;
using System.Linq;
using OBREZA.JobServer.Plugin;

namespace RunModule
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            // Without arguments, prints the usage and every module, then exits with 2.
            if (args.Length == 0)
            {
                Console.WriteLine("Usage: RunModule <module> Name=value ...");
                Console.WriteLine("Modules:");
                foreach (var m in ModuleHost.Modules)
                    Console.WriteLine($"  {m.Name,-22} {m.Category,-8} {m.DisplayName}");
                return 2;
            }

            var module = ModuleHost.Find(args[0]);
            if (module == null)
            {
                Console.Error.WriteLine($"Unknown module: {args[0]}");
                return 2;
            }

            var runner = new ModuleRunner(module);
            try
            {
                // Names are grouped without regard to case, so "Path=a path=b" becomes one list
                // that is passed as "a\nb".
                var values = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
                foreach (var arg in args.Skip(1))
                {
                    int equals = arg.IndexOf('=');
                    // An index of -1 means there is no '=', and 0 means the name is empty, so "=x"
                    // is rejected; "Name=" is accepted with an empty value.
                    if (equals <= 0)
                        throw new ArgumentException($"\"{arg}\" is not Name=value.");
                    string name = arg.Substring(0, equals);
                    if (!values.ContainsKey(name))
                        values[name] = new List<string>();
                    values[name].Add(arg.Substring(equals + 1));
                }
                // Each name is set once, after all the arguments are parsed. An ArgumentException
                // thrown here lands in the same catch as a parse error, which prints the module's
                // parameter names.
                foreach (var value in values)
                    runner.SetParameter(value.Key, string.Join("\n", value.Value));
            }
            catch (ArgumentException e)
            {
                Console.Error.WriteLine(e.Message);
                Console.Error.WriteLine("Parameters of " + module.Name + ": " + string.Join(", ", module.Parameters.Select(p => p.Name)));
                return 2;
            }

            Console.CancelKeyPress += (sender, e) =>
            {
                // Cancelling the default Ctrl+C ending keeps the process alive, so Run can return
                // and its report is still printed.
                e.Cancel = true;
                Console.WriteLine("Stop requested: " + runner.Stop());
            };

            var report = runner.Run();
            Console.WriteLine("Outcome: " + report.Result.Outcome);
            Console.WriteLine("Message: " + report.Result.Message);
            if (report.Result.StopJob)
                Console.WriteLine("Stop job: True");
            Console.WriteLine("Output parameters:");
            foreach (var output in report.Outputs)
                Console.WriteLine($"  {output.Key} = {output.Value.Replace("\n", "\n    ")}");
            Console.WriteLine("Log:");
            foreach (var entry in report.Log)
            {
                Console.WriteLine($"  {entry.Time:HH:mm:ss} {entry.Level,-11} {entry.Title}");
                if (!string.IsNullOrEmpty(entry.Text))
                    Console.WriteLine("      " + entry.Text.Replace("\n", "\n      "));
            }
            // The exit code is 2 only for usage errors; any finished run returns 0, whatever its
            // Outcome.
            return 0;
        }
    }
}
