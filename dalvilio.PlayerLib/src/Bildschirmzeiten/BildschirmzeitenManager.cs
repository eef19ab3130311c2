using System;
using dalvilio.Settings.Configuration;
using dalvilio.SystemEx;
using NLog;
using System.IO;
using System.Net;
using System.Xml;
using dalvilio.Extern.Objects;

namespace dalvilio.PlayerLib.Bildschirmzeiten {
	/// <summary>
	/// Singleton that stores the shutdown and startup schedule in the player config. It shuts the
	/// computer down through a DispatcherTimer and sends the next startup time through a local HTTP
	/// call.
	/// </summary>
	public class BildschirmzeitenManager {
		private static volatile BildschirmzeitenManager _instance;
		private BildschirmzeitenManager() {
			// The timer keeps ticking at its interval until it is stopped, so every tick checks
			// the window again before shutting down.
			_timer.Tick += (sender, args) => {
				try {
					// With ShutDownOnlyAfterMinutes set, only a tick between today's shutdown time
					// and ShutDownMinutes later shuts down. Example: shutdown 22:00 and 15
					// minutes, so a tick at 22:10 shuts down and one at 22:20 does not.
					var shutdown = Config<PlayerConfig>.Settings.TimeSettings.Shutdown.Today();
					var latest = shutdown.AddMinutes(Config<PlayerConfig>.Settings.PlayerSettings.ShutDownMinutes);
					//nur die ersten x Minuten nach der Startzeit runterfahren
					if (!Config<PlayerConfig>.Settings.PlayerSettings.ShutDownOnlyAfterMinutes || (shutdown.IsBeforeNow && latest.IsAfterNow)) {
						ShutDowntimeHandler(null);
					}
				} catch (Exception e) {
					ClassLogger.Error(e);
				}
			};
		}

		public static BildschirmzeitenManager Instance {
			get {
				// Double-checked lock. The volatile field keeps another thread from seeing a
				// half-built instance.
				if (_instance == null) {
					lock (syncRoot) {
						if (_instance == null) {
							_instance = new BildschirmzeitenManager();
						}
					}
				}
				return _instance;
			}
		}

		/// <summary>
		/// A null argument clears that schedule. The old Week objects are disposed first, then the
		/// config is saved and Activate applies the result. Errors are only logged.
		/// </summary>
		public void SetTimes(Week shutdowntime, Week startuptime) {
			try {
				ClassLogger.Info("Hochfahr und Runterfahrzeiten anpassen");
				//Alte Einstellungen löschen
				if (Config<PlayerConfig>.Settings.TimeSettings.Startup != null) Config<PlayerConfig>.Settings.TimeSettings.Startup.Dispose();
				Config<PlayerConfig>.Settings.TimeSettings.Startup = null;
				if (Config<PlayerConfig>.Settings.TimeSettings.Shutdown != null) Config<PlayerConfig>.Settings.TimeSettings.Shutdown.Dispose();
				Config<PlayerConfig>.Settings.TimeSettings.Shutdown = null;
				//Neue Einstellungen übernehmen
				if (startuptime != null) {
					ClassLogger.Info("Es wurden Startzeiten übergeben");
					Config<PlayerConfig>.Settings.TimeSettings.Startup = startuptime;
				}
				if (shutdowntime != null) {
					ClassLogger.Info("Es wurden Runterfahrzeiten übergeben");
					Config<PlayerConfig>.Settings.TimeSettings.Shutdown = shutdowntime;
				}
				// If Save throws, Activate is skipped, so nothing is rescheduled.
				Config<PlayerConfig>.Settings.Save();
				Activate();
			} catch (Exception e) {
				ClassLogger.Error(e);
			}
		}
		private void SetShutDown() {
			if (_timer != null) {
				// Stop first so an earlier interval cannot fire after the schedule has changed.
				_timer.Stop();
			}
			TimeSpan remain = Config<PlayerConfig>.Settings.TimeSettings.Shutdown.GetTimeSpan();
			// A zero remaining time leaves the timer stopped, so no shutdown is scheduled.
			if (remain == TimeSpan.Zero) return;
			//Timer setzen
			if (_timer != null) {
				_timer.Interval = remain;
				_timer.Start();
			}
		}

		/// <summary>
		/// von der Bildschirmzeit initialisiert
		/// </summary>
		/// <param name="sender"></param>
		private void ShutDowntimeHandler(object sender) {
			ClassLogger.Info("Achtung Computer soll heruntergefahren werden!");
			SystemCommands.ShutDownComputer();
		}

		public void Activate() {
			try {
				ClassLogger.Info("Activate Bildschirmzeiten");
				// Shutdown depends on UseShutDown; without a schedule or with it off, a timer
				// started earlier is stopped. The startup time below is sent regardless of it.
				if (Config<PlayerConfig>.Settings.TimeSettings.Shutdown != null && Config<PlayerConfig>.Settings.PlayerSettings.UseShutDown) {
					SetShutDown();
				} else if (_timer != null) {
					_timer.Stop();
				}
				if (Config<PlayerConfig>.Settings.TimeSettings.Startup != null) {
					ClassLogger.Info("Hochfahren einstellen");
					var time = Config<PlayerConfig>.Settings.TimeSettings.Startup.Tomorrow();
					if (time != null) SetHochfahren(time.Hours, time.Minutes);
				}
			} catch (Exception e) {
				ClassLogger.ErrorException("Fehler bei Activate", e);
			}
		}

		/// <summary>
		/// Erstellt einen HttpWebrequest und gibt diesen als String zurück
		/// Ist für die Funktion zum Hochfahren gedacht.
		/// </summary>
		/// <param name="uri"></param>
		/// <returns></returns>
		private string CreateXmlHttpRequest(Uri uri) {
			try {
				ClassLogger.Info("Create XML Request");
				if (WebRequest.Create(uri) is HttpWebRequest request) {
					ClassLogger.Info("Request vorhanden");
					request.AllowAutoRedirect = false;
					request.Method = "GET";
					var doc = new XmlDocument();
					ClassLogger.Info("Responsestream auslesen");
					using var response = request.GetResponse();
					using var stream = response.GetResponseStream();

					if (stream != null) {
						ClassLogger.Info("Response laden");
						doc.Load(stream);
						ClassLogger.Info("Rückgabe");
						return doc.InnerXml;
					} else {
						ClassLogger.Warn("Responsestream ist null.");
						return string.Empty;
					}
				} else {
					ClassLogger.Warn("Request ist null");
					return string.Empty;
				}
			} catch (Exception ex) {
				ClassLogger.ErrorException("Fehler bei CreateXMLHttpRequest", ex);
				return string.Empty;
			}
		}

		/// <summary>
		/// Startet den Monitor um die eigentlichen Hochfahrzeiten zu starten
		/// </summary>
		/// <param name="hour"></param>
		/// <param name="minute"></param>
		private void SetHochfahren(int hour, int minute) {
			// Startup can only be set while a process named rdc is running. Otherwise this only
			// logs.
			if (SystemCommands.CheckProcessRunning("rdc")) {
				ClassLogger.Info("RDC Prozess gefunden");
				try {
					// Hour and minute are sent unpadded: 7 and 5 give param2=7&param3=5, and only
					// the log line pads them to 07:05. An empty retval means the request failed,
					// because CreateXmlHttpRequest catches its own errors.
					var retval = CreateXmlHttpRequest(new Uri($"{Config<PlayerConfig>.Settings.PlayerSettings.RdcUrl}?cmd=set&id=ontime&param1=on&param2={hour}&param3={minute}", UriKind.Absolute));
					ClassLogger.Info("Ergebniss Request: {0}", retval);
					ClassLogger.Info(" Bildschirmzeit wurde an Samsunggerät übergeben. Gerät wird morgen um {0}:{1} hochgefahren",
					hour.ToString("00"), minute.ToString("00"));
				} catch (Exception ex) {
					ClassLogger.ErrorException("Fehler bei SetHochfahren", ex);
				}
			} else {
				ClassLogger.Info("Kein RDC gefunden. Hochfahren kann nicht eingestellt werden.");
			}
		}
		#region Logging

		private static Logger ClassLogger = LogManager.GetCurrentClassLogger();
		#endregion

		#region Member
		private static readonly object syncRoot = new object();
		/// <summary>
		/// Bound to Application.Current.Dispatcher, so ticks run on the UI thread.
		/// Application.Current must exist when Instance is first read.
		/// </summary>
		private System.Windows.Threading.DispatcherTimer _timer = new System.Windows.Threading.DispatcherTimer(System.Windows.Threading.DispatcherPriority.Background, System.Windows.Application.Current.Dispatcher);

		#endregion
	}
}
