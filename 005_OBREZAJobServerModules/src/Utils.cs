using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using OBREZA.JobServer.Abstract;

namespace OBREZA.JobServer.Modules
{
  // String and file utilities
  internal static class Utils
  {
    /// <summary>
    /// Monitor files date/time format.
    /// </summary>
    public const string MonitorDateFormat = "MM/dd HH:mm:ss";
    public const string StepActionFail = "<fail>";
    public const string StepActionStop = "<stop>";
    #region Module helper functions

    internal static string CreateMD5(string input)
    {
      // Use input string to calculate MD5 hash
      using (MD5 md5 = MD5.Create())
      {
        // ASCII encoding turns non-ASCII characters into '?', so different inputs can give the
        // same hash.
        byte[] inputBytes = Encoding.ASCII.GetBytes(input);
        byte[] hashBytes = md5.ComputeHash(inputBytes);

        // Convert the byte array to hexadecimal string
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < hashBytes.Length; i++)
        {
          // Uppercase hex, two digits per byte, giving 32 characters.
          sb.Append(hashBytes[i].ToString("X2"));
        }
        return sb.ToString();
      }
    }
    #endregion

    #region EOL Utilities

    /// <summary>
    /// Read first line of file, returns what EOL it appears to be using.\r = \r. \n = \n. \r\n = \r\n.
    /// </summary>
    /// <param name="path">Path of file to check.</param>
    /// <returns>EOL used in file, or an empty string if no EOL is found.</returns>
    internal static string GetEOLFromFile(string path)
    {
      TextReader textReader = null;
      try
      {
        // Attempt to open the given file stream and the EOL. StreamReader needed for Peek method to use char int instead of null int.
        textReader = File.OpenText(path);
        while (textReader.Peek() != -1)
        {
          char c = (char)textReader.Read();
          // Early exit on windows eol
          if (c == '\r' && (UInt16)textReader.Peek() == 10)
          {
            return "\r\n";
          }

          // Early exit on Unix or Mac EOL
          if (c == '\r' || c == '\n')
          {
            return c.ToString();
          }
        }

        // No EOL found
        return string.Empty;
      }
      catch (Exception ex)
      {
        throw new Exception("Error retrieving EOL from file: " + ex.Message, ex);
      }
      finally
      {
        // Closes the file on every exit path
        if (textReader != null)
        {
          textReader.Close();
          textReader.Dispose();
        }
        textReader = null;
      }
    }
    #endregion
  }
}
