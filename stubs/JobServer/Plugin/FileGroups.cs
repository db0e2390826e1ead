// Stands in for the job server's plug-in SDK, which is not in this repository: file groups, the files of a
// "File source" parameter grouped by folder. FileGroups reads local paths and expands wildcards in their file
// names; FileGroupsBase<T> is the part shared with the modules' own kinds (AWSFileGroups). ToJsonList gives
// one JSON line per group, which a later step's file source reads back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace OBREZA.JobServer.Plugin
{
    public class FileGroupItem
    {
        public string FullName { get; set; }
    }

    public class FileGroup
    {
        public string Path { get; set; }
        public List<FileGroupItem> Files { get; } = new List<FileGroupItem>();
    }

    public abstract class FileGroupsBase<T> where T : FileGroupsBase<T>
    {
        public static readonly string[] LINE_DELIMITERS_CR_LF_FF = { "\r\n", "\r", "\n", "\f" };

        private readonly List<FileGroup> _groups = new List<FileGroup>();

        /// <summary>Names the kind in the JSON lines.</summary>
        public abstract string DataType { get; set; }
        public abstract string DataVersion { get; set; }

        /// <summary>The folder separator of the paths.</summary>
        public virtual char Delimiter => Path.DirectorySeparatorChar;

        public IEnumerable<FileGroup> Groups => _groups;
        public int GroupCount => _groups.Count;
        public int FileCount => _groups.Sum(g => g.Files.Count);

        /// <summary>The full names of all files, group by group.</summary>
        public List<string> GetAllFiles() => _groups.SelectMany(g => g.Files.Select(f => f.FullName)).ToList();

        public void AddFile(string filePath, string groupPath)
        {
            var group = _groups.FirstOrDefault(g => g.Path == groupPath);
            if (group == null)
                _groups.Add(group = new FileGroup { Path = groupPath });
            group.Files.Add(new FileGroupItem { FullName = filePath });
        }

        public List<string> ToJsonList()
        {
            return _groups.Select(g => JsonSerializer.Serialize(new JsonGroup
            {
                DataType = DataType,
                DataVersion = DataVersion,
                Path = g.Path,
                Files = g.Files.Select(f => f.FullName).ToList()
            })).ToList();
        }

        /// <summary>
        /// Reads lines that are either JSON lines of ToJsonList or plain ones; the plain ones go to
        /// ParseUnstructuredInput. A line may hold several lines of text. Null gives no files.
        /// </summary>
        protected void ParseUndeterminedInput(IReadOnlyCollection<string> lines)
        {
            var plain = new List<string>();
            foreach (var text in lines ?? new string[0])
            {
                foreach (var line in (text ?? "").Split(LINE_DELIMITERS_CR_LF_FF, StringSplitOptions.RemoveEmptyEntries).Select(l => l.Trim()))
                {
                    JsonGroup group = line.StartsWith("{") ? JsonSerializer.Deserialize<JsonGroup>(line) : null;
                    if (group?.Path != null && group.Files != null)
                        group.Files.ForEach(f => AddFile(f, group.Path));
                    else if (line.Length > 0)
                        plain.Add(line);
                }
            }
            if (plain.Count > 0)
                ParseUnstructuredInput(plain);
        }

        protected abstract void ParseUnstructuredInput(IReadOnlyCollection<string> lines, bool canContainWildcards = true);

        internal sealed class JsonGroup
        {
            public string DataType { get; set; }
            public string DataVersion { get; set; }
            public string Path { get; set; }
            public List<string> Files { get; set; }
        }
    }

    /// <summary>Local files, grouped by their folder.</summary>
    public class FileGroups : FileGroupsBase<FileGroups>
    {
        public override string DataType { get; set; } = "FileGroups";
        public override string DataVersion { get; set; } = "1.0";

        public FileGroups()
        {
        }

        /// <param name="lines">Paths of files, or of a folder with a wildcard file name ("/in/*.pdf").</param>
        public FileGroups(IReadOnlyCollection<string> lines)
        {
            ParseUndeterminedInput(lines);
        }

        /// <summary>The deepest folder that holds every group, without a closing separator.</summary>
        public string BasePath
        {
            get
            {
                var paths = Groups.Select(g => g.Path.Length > 1 ? g.Path.TrimEnd(Delimiter) : g.Path).ToList();
                string common = paths.FirstOrDefault();
                foreach (var path in paths)
                {
                    while (common != null && path != common && !path.StartsWith(common.TrimEnd(Delimiter) + Delimiter))
                        common = Path.GetDirectoryName(common);
                }
                return common ?? string.Empty;
            }
        }

        protected override void ParseUnstructuredInput(IReadOnlyCollection<string> lines, bool canContainWildcards = true)
        {
            foreach (var line in lines)
            {
                string folder = Path.GetDirectoryName(line);
                string name = Path.GetFileName(line);
                folder = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);

                if (canContainWildcards && name.IndexOfAny(new[] { '*', '?' }) >= 0)
                {
                    if (Directory.Exists(folder))
                        foreach (var file in Directory.GetFiles(folder, name).OrderBy(f => f, StringComparer.Ordinal))
                            AddFile(file, folder);
                }
                else
                {
                    AddFile(Path.Combine(folder, name), folder);
                }
            }
        }
    }
}
