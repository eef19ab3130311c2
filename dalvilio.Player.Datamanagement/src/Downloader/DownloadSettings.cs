/*
 * Holds the progress figures of a download run: total and finished file counts, the current file's
 * name, its size and the bytes received so far in KB, the current and blended rate in KB/s, and
 * the estimated time left. Each setter ignores an unchanged value and raises no event, so
 * observers learn of changes only through the download manager's SettingsUpdated event.
 */
using System;

namespace dalvilio.Player.Datamanagement.Downloader
{
    public class DownloadSettings
    {
        private int _AnzahlFilesfield;

        public int AnzahlFiles
        {
            get { return _AnzahlFilesfield; }
            set
            {
                if (value == _AnzahlFilesfield) return;
                _AnzahlFilesfield = value;
            }
        }

        private string _AktuellerFileNamefield = string.Empty;

        public string AktuellerFileName
        {
            get { return _AktuellerFileNamefield; }
            set
            {
                if (value == _AktuellerFileNamefield) return;
                _AktuellerFileNamefield = value;
            }
        }

        private double _Aktuelledownloadratefield;

        public double Aktuelledownloadrate
        {
            get { return _Aktuelledownloadratefield; }
            set
            {
                if (value == _Aktuelledownloadratefield) return;
                _Aktuelledownloadratefield = value;
                // The average is a half-and-half blend, not a true mean. Starting from 0, rates of
                // 100 and then 200 give 50 and then 125, so older readings lose half their weight
                // with each new value. A repeated rate leaves the average unchanged, because the
                // setter returns before this line.
                DurchschnittDownloadrate = (value + DurchschnittDownloadrate) / 2;
            }
        }

        private double _DurchschnittDownloadratefield;

        public double DurchschnittDownloadrate
        {
            get { return _DurchschnittDownloadratefield; }
            set
            {
                if (value == _DurchschnittDownloadratefield) return;
                _DurchschnittDownloadratefield = value;
            }
        }

        /// <summary>
        /// Stays at TimeSpan.MinValue until the first progress update. OnDownloadComplete sets it
        /// to zero.
        /// </summary>
        private TimeSpan _Downloadzeitverbleibendfilefield = TimeSpan.MinValue;

        public TimeSpan Downloadzeitverbleibendfile
        {
            get { return _Downloadzeitverbleibendfilefield; }
            set
            {
                if (value == _Downloadzeitverbleibendfilefield) return;
                _Downloadzeitverbleibendfilefield = value;
            }
        }

        private long _Aktuellheruntergeladenfilefield;

        public long Aktuellheruntergeladenfile
        {
            get { return _Aktuellheruntergeladenfilefield; }
            set
            {
                if (value == _Aktuellheruntergeladenfilefield) return;
                _Aktuellheruntergeladenfilefield = value;
            }
        }

        private long _Groessefilefield;

        public long Groessefile
        {
            get { return _Groessefilefield; }
            set
            {
                if (value == _Groessefilefield) return;
                _Groessefilefield = value;
            }
        }

        private int _Anzahlfilesfertigfield;

        /// <summary>
        /// Number of files handled in the current run, whether they loaded or failed.
        /// </summary>
        public int Anzahlfilesfertig
        {
            get { return _Anzahlfilesfertigfield; }
            set
            {
                if (value == _Anzahlfilesfertigfield) return;
                _Anzahlfilesfertigfield = value;
            }
        }
    }
}
