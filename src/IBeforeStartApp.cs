namespace laptop
{
    /// <summary>
    /// Registry reads and writes done before the app starts: the first copy's process id and the
    /// welcome-window flag.
    /// </summary>
    public interface IBeforeStartApp
    {
        int WriteToRegedit(int processID);
        string WriteStrToRegedit(string isShowWelcomeFrom);
        int GetProcessidFormRegistryKey();
        string GetStrFormRegistryKey();
    }
}
