namespace OBREZA.JobServer.Modules
{
  /// <summary>
  /// Active Directory credentials parsed from a connection parameter.
  /// </summary>
  internal class ActiveDirectoryUser
  {
    public string Domain
    { get; private set; }

    public string Username
    { get; private set; }

    public string Password
    { get; private set; }

    public ActiveDirectoryUser(string domain, string username, string password)
    {
      Domain = domain;
      Username = username;
      Password = password;
    }
  }
}
