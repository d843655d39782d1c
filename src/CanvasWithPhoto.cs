using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace laptop
{
    /// <summary>
    /// A Canvas that shows one child photo at a time. While it is loaded it moves to the next
    /// photo every 7.5 seconds, wrapping, so four photos share the 30-second loading bar.
    /// </summary>
    public class CanvasWithPhoto : Canvas
    {
        private int index;
        private DispatcherTimer dTimer = new DispatcherTimer();

        public event RoutedPropertyChangedEventHandler<int> IndexChanged;

        public CanvasWithPhoto()
        {
            dTimer.Interval = TimeSpan.FromSeconds(7.5);
            dTimer.Tick += (sender, e) => Index = (index + 1) % Children.Count;
            Loaded += (sender, e) => { Index = index; dTimer.Start(); };
            Unloaded += (sender, e) => dTimer.Stop();
        }

        public int Index
        {
            get { return index; }
            set
            {
                int oldIndex = index;
                index = value;
                for (int i = 0; i < Children.Count; i++)
                {
                    Children[i].Visibility = i == index ? Visibility.Visible : Visibility.Hidden;
                }
                IndexChanged?.Invoke(this, new RoutedPropertyChangedEventArgs<int>(oldIndex, index));
            }
        }
    }
}
