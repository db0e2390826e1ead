namespace OBREZA.JobServer.Manager.App
{
    /// <summary>
    /// What the user was doing when an exception came up; Handle names it in the message.
    /// </summary>
    public enum ExAction
    {
        Add,
        Connect,
        Delete,
        Disconnect,
        Duplicate,
        Edit,
        EnableDisable,
        Export,
        Import,
        Load,
        Move,
        Reload,
        Rename,
        Save,
        Start,
        Stop
    }

    /// <summary>
    /// The kinds of JobServerEvent that ServerConnections and the windows raise.
    /// </summary>
    public enum JobServerEventType
    {
        Added,
        Removed,
        Updated,
        Selected,
        Info,
        Warning,
        Error
    }
}
