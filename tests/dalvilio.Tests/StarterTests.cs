using System;
using System.IO;
using dalvilio.Settings.AppKennung.AppKennungManager;
using dalvilio.Settings.Configuration;
using Xunit;

namespace dalvilio.Tests
{
    /// <summary>
    /// The Starter's identity job, which runs without WPF: the player's Kennung across starts.
    /// </summary>
    public class StarterTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "dalvilio-starter-" + Guid.NewGuid().ToString("N"));
        private readonly string _appName = "dalvilio.StarterTests." + Guid.NewGuid().ToString("N");

        public StarterTests()
        {
            Directory.CreateDirectory(_dir);
        }

        private string KennungFile
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "dalvilio", _appName + ".kennung"); }
        }

        public void Dispose()
        {
            try { Directory.Delete(_dir, true); } catch (IOException) { }
            if (File.Exists(KennungFile)) File.Delete(KennungFile);
        }

        [Fact]
        public void Kennung_IsKeptAcrossStarts_ShownUntilRegistred_AndResetGivesANewOne()
        {
            // First start with an empty config: a new identity, shown because it is not registered.
            KennungAppKennungManager.Init(_appName, Guid.Empty, false, true);
            var first = KennungAppKennungManager.Kennung;
            Assert.NotEqual(Guid.Empty, first);
            Assert.True(KennungAppKennungManager.IsKennungVisible);

            // The service registers it: the next start keeps it (file based, config lost) and hides it.
            KennungAppKennungManager.HideKennung();
            KennungAppKennungManager.SetRegistred();
            KennungAppKennungManager.Init(_appName, Guid.Empty, false, true);
            Assert.Equal(first, KennungAppKennungManager.Kennung);
            Assert.False(KennungAppKennungManager.IsKennungVisible);

            // Ctrl+Alt+L: a new identity that the config and the next start hold, not registered.
            KennungAppKennungManager.Reset();
            var reset = KennungAppKennungManager.Kennung;
            Assert.NotEqual(first, reset);
            Assert.Equal(reset, Config<PlayerConfig>.Settings.SystemInfoSettings.AppKennung);
            KennungAppKennungManager.Init(_appName, reset, false, true);
            Assert.Equal(reset, KennungAppKennungManager.Kennung);
            Assert.True(KennungAppKennungManager.IsKennungVisible);
        }
    }
}
