/*
 * Declares the event argument classes and delegate types used to pass heart-beat display data, a
 * breath game respiratory rate, and message box text with an energy level. It also declares simple
 * callbacks such as the yes-or-no feedback from BreathGameMessageBox.
 */
using System;

namespace laptop
{
    /// <summary>
    /// Carries a width, a height, the values named WidthTimes and HeightTimes, and a heart rate for
    /// DisplayHeartBeatHandler.
    /// </summary>
    public class DisplayHeartBeatArgs : EventArgs
    {
        private double _width;
        private double _heigth;
        private double _widthTimes;
        private double _heightTimes;
        private double _heartRate;
        public double Width
        {
            get { return _width; }
            set { _width = value; }
        }
        public double Heigth
        {
            get { return _heigth; }
            set { _heigth = value; }
        }
        public double HeightTimes
        {
            get { return _heightTimes; }
            set { _heightTimes = value; }
        }
        public double WidthTimes
        {
            get { return _widthTimes; }
            set { _widthTimes = value; }
        }
        public double HeartRate
        {
            get { return _heartRate; }
            set { _heartRate = value; }
        }
    }
    /// <summary>
    /// Has no members, so it passes no data beyond the event itself.
    /// </summary>
    public class DisplayBreathArgs : EventArgs
    {
    }
    public class BreathgmaeArgs : EventArgs
    {
        private double _respiratoryrate;
        public double Respiratoryrate
        {
            get { return _respiratoryrate; }
            set { _respiratoryrate = value; }
        }
    }
    /// <summary>
    /// Message text plus a numeric energy level, passed through MessageBoxPupUpHandler.
    /// </summary>
    public class MessageBoxArgs : EventArgs
    {
        private string _msg;
        private double _engeryLeavel;
        public string Msg
        {
            get { return _msg; }
            set { _msg = value; }
        }
        public double EngeryLeavel
        {
           get { return _engeryLeavel; }
            set { _engeryLeavel = value; }
        }
    }

    public delegate void DisplayHeartBeatHandler(object sender, DisplayHeartBeatArgs e);
    public delegate void PoorSignalHandler(double thePoorSingal);
    public delegate void MessageBoxPupUpHandler(object sender, MessageBoxArgs e);
    public delegate void BreathGameStartHandler(object sender, BreathgmaeArgs e);
    public delegate void DisplayBreathHandler(double theResprationRate);
    /// <summary>
    /// BreathGameMessageBox invokes this with true from its yes button and false from its no
    /// button.
    /// </summary>
    public delegate void MessageBoxResoultFeedBackHandler(bool resoult);
    /// <summary>
    /// Takes no arguments and returns nothing, so callers receive only the signal itself.
    /// </summary>
    public delegate void EKGShowDelegate();
}
