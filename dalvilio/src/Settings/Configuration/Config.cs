using NLog;
using System;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace dalvilio.Settings.Configuration
{
    /// <summary>
    /// A named configuration kept as one XML file "Configname.xml" in a folder (default
    /// LocalApplicationData\dalvilio, ~/.local/share/dalvilio under Mono). Settings is the one
    /// shared instance, so PlayerConfig.Settings and Config&lt;PlayerConfig&gt;.Settings are the same
    /// object. A missing file leaves the defaults.
    /// </summary>
    public abstract class Config<T> where T : Config<T>, new()
    {
        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();
        private static readonly object SyncRoot = new object();
        private static T _settings;

        public static T Settings
        {
            get
            {
                // Double-checked lock so new T() runs only once, even when several threads ask
                // first.
                if (_settings == null)
                {
                    lock (SyncRoot)
                    {
                        if (_settings == null)
                        {
                            // Only creates the defaults; the file is read by Load.
                            _settings = new T();
                        }
                    }
                }
                return _settings;
            }
        }

        private static string DefaultFolder
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "dalvilio"); }
        }

        /// <summary>
        /// XmlIgnore keeps Configname and Folder out of the file and out of the copy loop in Load.
        /// </summary>
        [XmlIgnore]
        public string Configname { get; set; } = typeof(T).Name;

        /// <summary>
        /// The folder of the last Load, used by Save.
        /// </summary>
        [XmlIgnore]
        public string Folder { get; set; } = DefaultFolder;

        private string FileName
        {
            get { return Path.Combine(Folder, Configname + ".xml"); }
        }

        public void Load()
        {
            Load(Folder);
        }

        public void Load(string folder)
        {
            lock (SyncRoot)
            {
                // Folder is set even when the file is missing, so a later Save writes to this
                // folder.
                Folder = string.IsNullOrEmpty(folder) ? DefaultFolder : folder;
                if (!System.IO.File.Exists(FileName))
                {
                    ClassLogger.Info("Config {0} nicht vorhanden, Standardwerte bleiben", FileName);
                    return;
                }
                T loaded;
                using (var reader = new StreamReader(FileName))
                {
                    // Read errors are not caught and reach the caller; this instance then keeps
                    // its previous values.
                    loaded = (T)new XmlSerializer(typeof(T)).Deserialize(reader);
                }
                // The loaded values are copied into this instance, so the shared Settings object stays.
                foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    // Public fields only, copied by reference: nested objects such as
                    // PlayerSettings are replaced by the loaded ones.
                    field.SetValue(this, field.GetValue(loaded));
                }
                foreach (PropertyInfo prop in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    // Without the XmlIgnore check, Folder would be reset to DefaultFolder, the
                    // value the freshly created loaded instance holds.
                    if (prop.CanRead && prop.CanWrite && prop.GetIndexParameters().Length == 0 && !prop.IsDefined(typeof(XmlIgnoreAttribute), true))
                    {
                        prop.SetValue(this, prop.GetValue(loaded));
                    }
                }
                ClassLogger.Info("Config {0} geladen", FileName);
            }
        }

        public void Save()
        {
            lock (SyncRoot)
            {
                // Errors are not caught. StreamWriter replaces the whole file.
                System.IO.Directory.CreateDirectory(Folder);
                using (var writer = new StreamWriter(FileName))
                {
                    new XmlSerializer(typeof(T)).Serialize(writer, this);
                }
                ClassLogger.Info("Config {0} gespeichert", FileName);
            }
        }
    }
}
