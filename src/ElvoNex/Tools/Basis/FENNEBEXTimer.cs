/*
 * Wraps System.Timers.Timer so that it records when it was last enabled or started, and so that it
 * can report the whole seconds left in the current interval. Enabled, Start, Stop and Dispose are
 * hidden with new rather than overridden. A call through a plain Timer reference therefore
 * bypasses the start-time bookkeeping and the logging. IEBGTimer's Interval, AutoReset and Elapsed
 * members pass straight through to the base timer. Log lines go to a daily file under Logs in the
 * current directory, and only while LogAnzeigen is true.
 */
using System;
using System.IO;
using System.Timers;

namespace ElvoNex.Tools.Basis
{
	public class FENNEBEXTimer : Timer, IEBGTimer
	{
		private DateTime? _Startzeit;

		public bool LogAnzeigen { get; set; }
		private bool _Log = true;

		public FENNEBEXTimer()
		{
			this.Enabled = false;
		}

		double IEBGTimer.Interval
		{
			get { return this.Interval; }
			set { this.Interval = value; }
		}

		bool IEBGTimer.AutoReset
		{
			get { return this.AutoReset; }
			set { this.AutoReset = value; }
		}

		event ElapsedEventHandler IEBGTimer.Elapsed
		{
			add { base.Elapsed += value; }
			remove { base.Elapsed -= value; }
		}

		/// <summary>
		/// Static, so every timer instance shares this one lock, not just this object.
		/// </summary>
		private static object __lockObj = new object();

		public new bool Enabled
		{
			get
			{
				this.Logge("Timer GetEnable");
				lock (__lockObj)
				{
					return base.Enabled;
				}
			}
			set
			{
				// Start time and base state change under the same lock, so a reader never sees one
				// updated without the other.
				lock (__lockObj)
				{
					if (value)
						_Startzeit = DateTime.Now;
					else
						_Startzeit = null;

					this.Logge($"Timer SetEnable {value}, Startzeit: {this._Startzeit}");
					base.Enabled = value;
				}
			}
		}

		/// <summary>
		/// Interval is in milliseconds. For example, with 30000 and a start 12.4 s ago, the result
		/// is Round(30 − 12.4) = 18. Intervals under one second return 9999, and a missing start
		/// time returns 0. Nothing here resets the start time when an auto-reset interval elapses,
		/// so the value keeps falling and can go negative.
		/// </summary>
		public int Restlaufzeit()
		{
			if (this.Interval < 1000)
			{
				this.Logge("Timer Restlaufzeit, Interval < 1000");
				return 9999;
			}

			if (!_Startzeit.HasValue)
			{
				this.Logge("Timer Restlaufzeit, keine Startzeit");
				return 0;
			}

			TimeSpan differenz = DateTime.Now - _Startzeit.Value;
			double gesamtSekunden = differenz.TotalSeconds;
			double restlaufzeit = Math.Round((this.Interval / 1000) - gesamtSekunden, 0);
			this.Logge($"Timer Restlaufzeit: {this.Interval / 1000} {restlaufzeit}/{Convert.ToInt32(restlaufzeit)} {gesamtSekunden:F2} {this._Startzeit}");

			return Convert.ToInt32(restlaufzeit);
		}

		/// <summary>
		/// Restarts the countdown used by Restlaufzeit without changing whether the timer runs.
		/// </summary>
		public void AktualisiereStartzeit()
		{
			this._Startzeit = DateTime.Now;
			this.Logge($"Timer AktualisiereStartzeit {this._Startzeit}");
		}

		/// <summary>
		/// Enabled = true stamps the start time again and enables the base timer, so base.Start
		/// only repeats that enable.
		/// </summary>
		public new void Start()
		{
			this._Startzeit = DateTime.Now;
			this.Logge($"Timer Start {this._Startzeit}");
			this.Enabled = true;
			base.Start();
		}

		public new void Stop()
		{
			this.Logge("Timer Stop");
			this.Enabled = false;
			this._Startzeit = null;
			base.Stop();
		}

		public new void Dispose()
		{
			this.Logge("Timer Dispose");
			base.Stop();
			base.Dispose();
		}

		/// <summary>
		/// Each message opens the day's file (TSETimer_yyyyMMdd.LOG) in append mode, writes one
		/// timestamped line and closes it again; the folder is created on first use.
		/// </summary>
		private void Logge(string mess)
		{
			if (!this._Log)
				return;
			if (!this.LogAnzeigen)
				return;

			string pfadZumLogVerzeichnis = Path.Combine(Directory.GetCurrentDirectory(), "Logs");
			if (!Directory.Exists(pfadZumLogVerzeichnis))
				Directory.CreateDirectory(pfadZumLogVerzeichnis);

			var datum = DateTime.Now.Date;
			string dateiname = Path.Combine(pfadZumLogVerzeichnis, $"TSETimer_{datum.Year}{datum.Month:00}{datum.Day:00}.LOG");
			using (StreamWriter sw = new StreamWriter(dateiname, true))
			{
				sw.WriteLine(DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss:fff") + " " + mess);
				sw.Close();
			}
		}
	}
}
