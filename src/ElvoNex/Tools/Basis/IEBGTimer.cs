/*
 * Declares a timer contract with the System.Timers.Timer members Interval, Enabled, AutoReset,
 * Elapsed, Start, Stop and Dispose, plus Restlaufzeit, LogAnzeigen and AktualisiereStartzeit.
 */
using System.Timers;

namespace ElvoNex.Tools.Basis
{
    public interface IEBGTimer
    {
        double Interval { get; set; }
        bool Enabled { get; set; }
        bool AutoReset { get; set; }
        bool LogAnzeigen { get; set; }
        event ElapsedEventHandler Elapsed;

        int Restlaufzeit();
        void Start();
        void Stop();
        void Dispose();
        void AktualisiereStartzeit();
    }
}
