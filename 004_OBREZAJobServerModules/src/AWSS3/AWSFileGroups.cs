using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;
using OBREZA.JobServer.Abstract;
using OBREZA.JobServer.Plugin;

namespace OBREZA.JobServer.Modules.AWSS3
{
	/// <summary>
	/// Turns the raw "File source" lines into directory/file groups using '/' as the separator.
	/// Wildcard lines are expanded against the bucket at construction time.
	/// </summary>
	internal class AWSFileGroups : FileGroupsBase<AWSFileGroups>
	{
		// keep reference to S3 Helper object for use in converting file/line input into file group objects (with full paths).
		private readonly S3Helper _s3Helper = null;

		#region Dynamic API Methods/Properties
		public override string DataType { get; set; } = "AWSFileGroups";          // DO NOT CHANGE!
		public override string DataVersion { get; set; } = "1.0";                 // DO NOT CHANGE!
		#endregion

		/// <summary>
		/// Constructor for serialization purposes.
		/// </summary>
		[JsonConstructor]
		public AWSFileGroups()
		{
		}

		/// <summary>
		/// Constructor that splits lines from the name passed-in into the FileGroupsBase list.
		/// </summary>
		/// <param name="name">An instance of params string list, that will be parsed out to list.</param>
		/// <param name="s3Helper">S3Helper object reference to use in locating files by wildcards.</param>
		public AWSFileGroups(string name, S3Helper s3Helper)
			: this(name.Split(LINE_DELIMITERS_CR_LF_FF, StringSplitOptions.RemoveEmptyEntries), s3Helper)
		{
		}

		/// <summary>
		/// Constructor that takes each string input as entry to add to the FileGroupsBase list.
		/// </summary>
		/// <param name="lines">An instance of params string list, that will be parsed out to list.</param>
		public AWSFileGroups(IReadOnlyCollection<string> lines, S3Helper s3Helper)
		{
			// This must be set before parsing, because wildcard expansion in
			// ParseUnstructuredInput calls back into the helper.
			_s3Helper = s3Helper;
			ParseUndeterminedInput(lines);
		}

		public override char Delimiter => OBREZA.JobServer.Abstract.Utils.DirChar_Unix;

		/// <summary>
		/// Parse of file names that make no effort to delimit output into directory or filename groups. Directory group should have an entry for EVERY line entered!
		/// </summary>
		/// <param name="lines"></param>
		protected override void ParseUnstructuredInput(IReadOnlyCollection<string> lines, bool canContainWildcards = true)
		{
			foreach (var line in lines)
			{
				// Each line yields a directory group and a filename. For example, "a/b/c.txt"
				// gives "a/b/" and "c.txt".
				string dirGroup = string.Empty;

				string filename = "*.*";

				if (line.Contains(Delimiter.ToString()))
				{
					// A lone "/" is the bucket root with the default "*.*" pattern, which lists
					// everything at the root.
					if (line.Length > 1)
					{
						// A leading "/" ("/x.txt") gives an index of 0, so the directory stays
						// empty and the file is treated as a root file.
						var delimiterIndex = line.LastIndexOf(Delimiter);

						// extract dirgroup / filename.
						if (delimiterIndex > 0)
							dirGroup = line.Substring(0, delimiterIndex + 1);
						filename = line.Substring(delimiterIndex + 1);
					}
					else
						dirGroup = string.Empty;
				}
				else
				{
					// If there are no path delimiters, place in the root dir.
					filename = line;
				}

				// Detect if a wildcard pattern was supplied (* or ?). If it was, list the matching remote files
				// and call this method again with them, this time without wildcard expansion.
				if (canContainWildcards && (filename.Contains("*") || filename.Contains("?")))
				{
					// Expanded results go back through this method with wildcards disabled. This
					// stops recursion after one level, and any listed key that still holds '*' or
					// '?' is skipped with a warning.
					List<string> items = _s3Helper.ListFilesRecursive(dirGroup, dirGroup, false, filename);

					ParseUnstructuredInput(items, false);
				}
				else
				{
					// wildcards are not expanded a second time, tell the user the file is skipped.
					if (filename.Contains("*") || filename.Contains("?"))
						_s3Helper.Module.ActivityLog.SetWarning($"The remote filename '{filename}' includes wildcard characters. However, wildcards are not permitted in the filename pattern, so this file will be skipped.");
					else
						AddFile(line, string.IsNullOrWhiteSpace(dirGroup) ? Delimiter.ToString() : dirGroup); ;
				}
			}
		}
	}
}
