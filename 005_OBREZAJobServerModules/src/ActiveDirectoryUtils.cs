using OBREZA.JobServer.Plugin;

namespace OBREZA.JobServer.Modules
{
  /// <summary>
  /// Use this class to access Active Directory via standard module Connection Parameters
  /// </summary>
  public class ActiveDirectoryUtils
  {
    #region Public Static methods
    internal static ActiveDirectoryUser BuildActiveDirectoryUser(string ADconnection)
    {
      // Missing keys leave their values null, and an unset connection yields a user with all three
      // values null.
      var adParams = ParameterCollection.ParseConnectionString(ADconnection, "Active Directory");
      string domain, userName, password;
      adParams.TryGetValue("domain", out domain);
      adParams.TryGetValue("username", out userName);
      adParams.TryGetValue("password", out password);
      return new ActiveDirectoryUser(domain, userName, password);
    }
    #endregion
  }
}
