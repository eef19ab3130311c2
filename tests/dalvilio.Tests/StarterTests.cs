using System;
using System.IO;
using dalvilio.Settings.AppKennung;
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
        public void Kennung_IsKeptAcrossStarts_ShownUntilRegistered_AndResetGivesANewOne()
        {
            // First start with an empty config: a new identity, shown because it is not registered.
            AppKennungManager.Init(_appName, Guid.Empty, false, true);
            var first = AppKennungManager.Kennung;
            Assert.NotEqual(Guid.Empty, first);
            Assert.True(AppKennungManager.IsKennungVisible);

            // The service registers it: the next start keeps it (file based, config lost) and hides it.
            AppKennungManager.HideKennung();
            AppKennungManager.SetRegistered();
            AppKennungManager.Init(_appName, Guid.Empty, false, true);
            Assert.Equal(first, AppKennungManager.Kennung);
            Assert.False(AppKennungManager.IsKennungVisible);

            // Ctrl+Alt+L: a new identity that the config and the next start hold, not registered.
            AppKennungManager.Reset();
            var reset = AppKennungManager.Kennung;
            Assert.NotEqual(first, reset);
            Assert.Equal(reset, Config<PlayerConfig>.Settings.SystemInfoSettings.AppKennung);
            AppKennungManager.Init(_appName, reset, false, true);
            Assert.Equal(reset, AppKennungManager.Kennung);
            Assert.True(AppKennungManager.IsKennungVisible);
        }
    }
}
