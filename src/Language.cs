namespace laptop
{
    /// <summary>
    /// The app's display language; Configer parses "0" and "1" into it.
    /// </summary>
    public enum Language
    {
        English = 0,
        Chinese = 1
    }
}
