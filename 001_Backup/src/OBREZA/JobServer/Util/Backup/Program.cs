using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace OBREZA.JobServer.Util.Backup
{
    internal enum Action
    {
        Unknown,
        Backup,
        Restore
    }

    class Program
    {
        static private Action _action = Action.Unknown;
        /// <summary>
        /// Default database folder under ProgramData, replaced by -db.
        /// </summary>
        static private string _dbPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "OBREZA", "JobServer.NET");
        static private string _backupFile = string.Empty;
        static private string _password = string.Empty;
        static private bool _forceOverwrite = false;
        static private bool _deleteBeforeBackup = false;

        /// <summary>
        /// Every check runs before the confirmation prompt, so nothing is touched until the
        /// operator presses Y.
        /// </summary>
        static void Main(string[] args)
        {
            // parse command line arguments
            if(!ParseCommandLineArguments(args))
                return;

            // get database decryption password from operator
            if (!GetPasswordFromOperator())
                return;

            // validate the database path parameter
            if (!ValidateDatabasePathParameter())
                return;

            // validate the backup file parameter
            if (!ValidateBackupFileParameter())
                return;

            // report an overview of the action being taken and then prompt for confirmation
            if (_action == Action.Backup)
            {
                Console.WriteLine("Action: Backup");
                Console.WriteLine("Source: " + _dbPath);
                Console.WriteLine("Target: " + _backupFile);
            }
            else if (_action == Action.Restore)
            {
                Console.WriteLine("Action: Restore");
                Console.WriteLine("Source: " + _backupFile);
                Console.WriteLine("Target: " + _dbPath);
            }

            // prompt for confirmation - only Y continues
            Console.WriteLine("");
            Console.WriteLine("Press Y to continue, or any other key to cancel...");
            ConsoleKeyInfo key = Console.ReadKey(true);

            Console.WriteLine();

            // check if the operator wants to continue
            if (key.Key != ConsoleKey.Y)
            {
                Console.WriteLine("Operation cancelled by user.");
                return;
            }

            // parameter validation - now run backup or restore
            if (_action == Action.Backup)
                Backup();
            else if (_action == Action.Restore)
                Restore();
        }

        /// <summary>
        /// Parses the arguments in order. Exactly one of --backup or --restore is required. Flags
        /// that take a value consume the next argument. Repeating a value flag keeps the last one,
        /// and any unknown token aborts with usage.
        /// </summary>
        private static bool ParseCommandLineArguments(string[] args)
        {
            //  parse the command line arguments - use a stack since string[] doesn't
            //   have a pop/action that removes an item so helps with the consolidated
            //   processing of all the arguments in a simple syntax
            Stack<string> ArgStack = new Stack<string>(args.Reverse()); ;

            if (args.Length == 0)
            {
                DisplayUsage();
                return false;
            }

            while (ArgStack.Count > 0)
            {
                bool bArgFound = false;
                string sNextArg = ArgStack.Pop();

                // check to see if operator is requesting a backup
                if (sNextArg == "--backup")
                {
                    bArgFound = true;
                    // validate that action hasn't already be specified
                    if (_action != Action.Unknown)
                    {
                        DisplayUsage();
                        return false;
                    }
                    _action = Action.Backup;
                }

                // check to see if operator is requesting a restore
                if (sNextArg == "--restore")
                {
                    bArgFound = true;

                    // validate that action hasn't already be specified
                    if (_action != Action.Unknown)
                    {
                        DisplayUsage();
                        return false;
                    }
                    _action = Action.Restore;
                }

                // check to see if operator allows overwriting an existing backup file
                if (sNextArg == "--force")
                {
                    bArgFound = true;
                    _forceOverwrite = true;
                }

                // check for the path to the database folder
                if (sNextArg == "-db")
                {
                    bArgFound = true;

                    // A value flag given as the last argument has nothing to pop, so usage is
                    // shown.
                    if (ArgStack.Count == 0)
                    {
                        DisplayUsage();
                        return false;
                    }
                    _dbPath = ArgStack.Pop();
                }

                // check for the path to the backup file
                if (sNextArg == "-b")
                {
                    bArgFound = true;

                    if (ArgStack.Count == 0)
                    {
                        DisplayUsage();
                        return false;
                    }
                    _backupFile = ArgStack.Pop();
                }

                // check for the backup password
                if (sNextArg == "-p")
                {
                    bArgFound = true;

                    if (ArgStack.Count == 0)
                    {
                        DisplayUsage();
                        return false;
                    }
                    _password = ArgStack.Pop();
                }

                // if the argument isn't recognized, write usage and quit
                if (bArgFound == false)
                {
                    Console.WriteLine("Invalid argument: " + sNextArg);
                    DisplayUsage();
                    return false;
                }

            } // end while loop to process all the command line arguments

            // check to see if action was set
            if (_action == Action.Unknown)
            {
                DisplayUsage();
                return false;
            }

            return true;
        }

        private static void Restore()
        {
            using (BackupManager backupManager = new BackupManager())
            {
                backupManager.RestoreBackup(_dbPath, _backupFile, _password);
            }

        }

        private static void Backup()
        {
            using (BackupManager backupManager = new BackupManager())
            {
                backupManager.CreateBackup(_dbPath, _backupFile, _password, _deleteBeforeBackup);
            }

        }

        /// <summary>
        /// Rejects a missing or read-only folder. It also rejects database files that cannot be
        /// opened exclusively, which usually means the service still holds them.
        /// </summary>
        private static bool ValidateDatabasePathParameter()
        {
            // check folder exists
            if (!Directory.Exists(_dbPath))
            {
                Console.WriteLine("The specified database path does not exist: " + _dbPath);
                return false;
            }

            // check folder is writable
            if (!IsDirectoryWritable(_dbPath))
            {
                Console.WriteLine("The specified database path is not writable: " + _dbPath);
                return false;
            }

            // check if the database files are in use
            if (IsFileInUse(Path.Combine(_dbPath, "JobServer.db")) || IsFileInUse(Path.Combine(_dbPath, "JobServer-Logs.db")))
            {
                Console.WriteLine("The JobServer databases are in use. Please stop the service before continuing.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// For a backup with no -b, defaults to a timestamped file in the current directory. A
        /// restore with no -b fails the path check, because an empty path is not rooted.
        /// </summary>
        private static bool ValidateBackupFileParameter()
        {
            // use a default backup file name when none was given for a backup
            if (_backupFile == string.Empty && _action == Action.Backup)
            {
                string filename = string.Format("JSBackup-{0:yyyyMMdd-HHmmss}.jbkp", DateTime.Now);
                _backupFile = Path.Combine(Environment.CurrentDirectory, filename);
            }

            // check that file is valid
            if (!IsValidFilePath(_backupFile))
            {
                Console.WriteLine("The specified backup file is not valid: " + _backupFile);
                return false;
            }
            // get the directory of the backup path
            string backupDir = Path.GetDirectoryName(_backupFile);
            // check that the directory exists
            if (!Directory.Exists(backupDir) && _action == Action.Backup)
            {
                Console.WriteLine("The specified output directory does not exist: " + backupDir);
                return false;
            }

            // check the backup folder is writable
            if (!IsDirectoryWritable(backupDir) && _action == Action.Backup)
            {
                Console.WriteLine("The specified output directory is not writable: " + backupDir);
                return false;
            }

            if (_action == Action.Backup && File.Exists(_backupFile))
            {
                if (!_forceOverwrite)
                {
                    Console.WriteLine("The specified backup file already exists: " + _backupFile + ". Use --force to overwrite");
                    return false;
                }
                else
                {
                    // Deletion is deferred to CreateBackup, so nothing is removed before the
                    // operator confirms.
                    _deleteBeforeBackup = true;
                }
            }

            if (_action == Action.Restore && !File.Exists(_backupFile))
            {
                Console.WriteLine("The specified backup file does not exist: " + _backupFile);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Prompts only when -p was not given, so a password passed on the command line skips both
        /// the 10-character minimum and the confirmation. Backups ask twice and require a match.
        /// Returns false if Escape is pressed at either prompt.
        /// </summary>
        private static bool GetPasswordFromOperator()
        {
            if ((_password ?? string.Empty) == string.Empty)
            {
                string password2 = string.Empty;

                if (_action == Action.Backup)
                {
                    Console.WriteLine("A password is required to protect the backup. JobServer stores encrypted information in the database");
                    Console.WriteLine("and the keys that decrypt that information will be part of the backup. To protect this information");
                    Console.WriteLine("we require you to secure the backup with a password. Please store the password in a secure location");
                    Console.WriteLine("as it cannot be recovered, and it will be needed to restore the backup later.");
                    Console.WriteLine("");

                }

                while (true)
                {
                    Console.Write("Enter password (10+ characters): ");
                    _password = ReadLineWithMask();
                    Console.WriteLine();

                    if (_password is null)
                    {
                        return false;
                    }

                    if (_password.Length < 10)
                    {
                        Console.WriteLine("Password must be at least 10 characters long. Please try again.");
                    }
                    else
                    {
                        // A restore takes the password once. A wrong one is reported later, when
                        // decryption fails.
                        if (_action == Action.Restore)
                        {
                            break;
                        }

                        Console.Write("Re-enter password: ");
                        password2 = ReadLineWithMask();
                        Console.WriteLine();

                        if (password2 is null)
                        {
                            return false;
                        }

                        if (_password != password2)
                        {
                            Console.WriteLine("Passwords do not match. Please try again.");
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }
            Console.WriteLine();
            return true;
        }

        // write usage to the console to show available command line argument syntax
        static private void DisplayUsage()
        {
            Console.WriteLine("Usage: JSBackup [--backup | --restore] [-db <database path>] [-b <backup file>] [-p <password>] [--force]");
        }

        /// <summary>
        /// Reads a line without echoing it, printing an asterisk per character. Returns null on
        /// Escape. Control characters are dropped, and Backspace on an empty buffer does nothing.
        /// </summary>
        private static string ReadLineWithMask()
        {
            string password = "";
            ConsoleKeyInfo key;
            do
            {
                key = Console.ReadKey(true);
                //ensure that hitting back-space doesn't cause an error
                if (key.Key == ConsoleKey.Backspace && password.Length > 0)
                {
                    password = password.Substring(0, password.Length - 1);
                    // Moves back, overwrites the asterisk with a space, then moves back again.
                    Console.Write("\b \b");
                }
                // finish on Enter, abort on Escape and return null
                else if (key.Key == ConsoleKey.Enter)
                {
                    break;
                }
                else if (key.Key == ConsoleKey.Escape)
                {
                    return null;
                }
                else
                {
                    char c = key.KeyChar;

                    //only accept passwords that don't contain any control characters
                    if (!char.IsControl(c))
                    {
                        password += c.ToString();
                        Console.Write("*");
                    }
                }
            } while (key.Key != ConsoleKey.Enter);
            return password;
        }

        // check that the directory exists and is writable
        private static bool IsDirectoryWritable(string dirPath)
        {
            try
            {
                // A random file name avoids clashing with an existing file. DeleteOnClose removes
                // the probe file even though nothing is written to it.
                string fileName = Path.Combine(dirPath, Path.GetRandomFileName());
                using (File.Create(fileName, 1, FileOptions.DeleteOnClose)) { }
                return true;
            }
            catch
            {
                return false;
            }
        }

        // check that the path is a valid file path
        private static bool IsValidFilePath(string path)
        {
            // Requires an absolute path that is not an existing folder and has a file name with an
            // extension. Relative paths are rejected.
            return (Path.IsPathRooted(path) && !Directory.Exists(path) && !string.IsNullOrEmpty(Path.GetFileName(path)) && Path.HasExtension(path));
        }

        private static bool IsFileInUse(string filePath)
        {
            // A missing file counts as not in use here. Its absence only surfaces later, when
            // backup tries to read it.
            if (!File.Exists(filePath))
                return false;

            try
            {
                // FileShare.None fails if any other handle is open, and that failure is taken to
                // mean the file is in use.
                using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    // File is not locked
                    return false;
                }
            }
            catch (IOException)
            {
                // File is locked
                return true;
            }
            catch (UnauthorizedAccessException)
            {
                // No access, possibly locked or permission issues
                return true;
            }
        }

    }
}
