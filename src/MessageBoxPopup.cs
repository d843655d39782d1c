using System.Windows;

namespace laptop
{
    /// <summary>
    /// App creates one and calls nothing on it.
    /// </summary>
    public class MessageBoxPopup : Window
    {
    }
}
