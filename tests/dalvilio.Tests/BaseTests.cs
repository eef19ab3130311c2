using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using dalvilio.Extensions;
using dalvilio.Extern.PlayerService;
using dalvilio.Extern.Playlist.Model;
using dalvilio.IOEx.Files;
using dalvilio.IOEx.Serializing;
using dalvilio.Settings.Configuration;
using dalvilio.SystemEx;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.CSharp;
using Xunit;
using IOFile = System.IO.File;
using IODirectory = System.IO.Directory;

namespace dalvilio.Tests
{
    /// <summary>
    /// The base library 010: playlist files, serializing, configs, content files, processes.
    /// </summary>
    public class BaseTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "dalvilio-base-" + Guid.NewGuid().ToString("N"));

        public BaseTests()
        {
            IODirectory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            try { IODirectory.Delete(_dir, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }

        private const string Smil = @"<smil xmlns:xml='http://www.w3.org/XML/1998/namespace'>
  <head>
    <switch>
      <layout Aktives-Bildschirmdesign='Design1' dur='30s'>
        <root-layout width='1920' height='1080,5' backgroundXap='bg' backcolor='#FF000000' />
        <region xml:id='r1' left='10,5' top='0' width='960' height='540' z-index='2' sektortyp='1' rotation='0' marginleft='0,5' margintop='1' marginright='2' marginbottom='3' reflectionvisibility='0,5' autoplay='1' autoplaytime='30' hintergrundfarbe='#FF112233' />
        <region xml:id='r2' left='960' top='0' width='960' height='540' />
      </layout>
      <transition id='t1'><transitionitem name='fade' trans='fadein' /></transition>
    </switch>
  </head>
  <body>
    <smilText region='r2'>Hallo &amp; Tschüss</smilText>
    <excl begin='07:30:00' dur='3600s'>
      <par xml:id='p1' transin='a' transout='b'>
        <seq xml:id='s1'>
          <xap src='clip.xap' filesrc='11111111-2222-3333-4444-555555555555' dur='15s' region='r1' spottype='video' playtoend='1' />
          <xap src='bild.xap' dur='10s' region='r1' spottype='image' />
          <xap src='null.xap' dur='0s' region='r1' />
        </seq>
      </par>
    </excl>
  </body>
</smil>";

        [Fact]
        public void SmilPlaylist_IsRead_AndWrittenBackUnchanged()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            // The players run with a German culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                string file = Path.Combine(_dir, "Default.xml");
                IOFile.WriteAllText(file, Smil);
                Playlist pl = XDocument.Load(file).Root.ToPlaylist();
                AssertPlaylist(pl);

                Playlist again = pl.GetXelement().ToPlaylist();
                AssertPlaylist(again);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void SmilPlaylist_WithoutTimeLimit_KeepsLayoutAndBlockWhenReloaded()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                // A duration of zero means no time limit.
                Playlist pl = XElement.Parse(Smil.Replace("dur='30s'", "dur='0s'").Replace("dur='3600s'", "dur='0s'")).ToPlaylist();
                Playlist again = pl.GetXelement().ToPlaylist();

                HeadSwitchLayout layout = again.Head.Switch.Layouts.Single();
                Assert.Equal(TimeSpan.MaxValue, layout.Duration);
                Assert.Equal(2, layout.Regionen.Count);
                BodyExcl excl = again.Body.Exclusives.Single();
                Assert.Equal(TimeSpan.MaxValue, excl.Duration);
                Assert.Equal(7, excl.Begin.Hours);
                Assert.Equal(2, excl.Pars.Single().Sequenzen.Single().Content.Count);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        private static void AssertPlaylist(Playlist pl)
        {
            HeadSwitchLayout layout = pl.Head.Switch.Layouts.Single();
            Assert.Equal("Design1", layout.Name);
            Assert.Equal(1080.5, layout.Height);
            Assert.Equal(TimeSpan.FromSeconds(30), layout.Duration);
            Assert.Equal(2, layout.Regionen.Count);
            HeadSwitchLayoutRegion r1 = layout.Regionen[0];
            Assert.Equal("r1", r1.Id);
            Assert.Equal(10.5, r1.Left);
            Assert.Equal(960, r1.Width);
            Assert.Equal(2, r1.ZIndex);
            Assert.Equal(0.5, r1.Margin.left);
            Assert.Equal(3, r1.Margin.bottom);
            Assert.Equal(0.5, r1.Reflectionvisibility);
            Assert.True(r1.Autoplay);
            Assert.Equal(30, r1.AutoplayTime);
            // A region with only its position keeps the defaults for the rest.
            Assert.Equal("r2", layout.Regionen[1].Id);
            Assert.Equal(960, layout.Regionen[1].Left);
            Assert.Equal("fadein", pl.Head.Switch.Transition.Transitions["fade"]);

            BodyExcl excl = pl.Body.Exclusives.Single();
            Assert.Equal(7, excl.Begin.Hours);
            Assert.Equal(30, excl.Begin.Minutes);
            Assert.Equal(TimeSpan.FromHours(1), excl.Duration);
            BodyExclParSeq seq = excl.Pars.Single().Sequenzen.Single();
            Assert.Equal("s1", seq.Id);
            Assert.Equal("r1", seq.Region);
            // The spot of zero seconds is dropped.
            Assert.Equal(new[] { "clip", "bild" }, seq.Content.Select(x => x.Source));
            Assert.Equal(TimeSpan.FromSeconds(15), seq.Content[0].Duration);
            Assert.True(seq.Content[0].PlaytoEnd);
            Assert.False(seq.Content[1].PlaytoEnd);
            Assert.Equal("Hallo & Tschüss", pl.Body.Text.Single().Textval);
        }

        [Fact]
        public void Serializing_RoundTripsUpdateResponse_AndPlaylistAsJson()
        {
            var response = new UpdateResponse { UseLogLevel = true, LogLevel = 4 };
            string xml = Serializing.SerializeSerObject(response);
            var back = Serializing.DeserializeSerObject(xml, typeof(UpdateResponse)) as UpdateResponse;
            Assert.NotNull(back);
            Assert.True(back.UseLogLevel);
            Assert.Equal(4, back.LogLevel);
            // The payload names its type: another type asked for gives null.
            Assert.Null(Serializing.DeserializeSerObject(xml, typeof(Playlist)));

            Playlist pl = XElement.Parse(Smil).ToPlaylist();
            string json = Serializing.SerializeJson(pl);
            var plback = Serializing.DeSerializeJson(json, typeof(Playlist)) as Playlist;
            Assert.NotNull(plback);
            Assert.Equal(2, plback.Head.Switch.Layouts[0].Regionen.Count);
            Assert.Equal(new[] { "clip", "bild" }, plback.Body.Exclusives[0].Pars[0].Sequenzen[0].Content.Select(x => x.Source));
            // The XML reader gives null for a SMIL file, so the player falls back to ToPlaylist.
            Assert.Null(Serializing.Deserialize(Smil, typeof(Playlist)));
        }

        [Fact]
        public void PlayerConfig_IsSavedToAndLoadedFromFolder()
        {
            PlayerConfig settings = Config<PlayerConfig>.Settings;
            Assert.Same(settings, PlayerConfig.Settings);
            string folder = settings.Folder;
            PlayerSettings before = settings.PlayerSettings;
            SystemInfoSettings beforeInfo = settings.SystemInfoSettings;
            try
            {
                // No file yet: the defaults stay.
                settings.Load(_dir);
                Assert.Same(before, settings.PlayerSettings);

                settings.PlayerSettings = new PlayerSettings { PlayerServiceUrl = "http://127.0.0.1:1/service", ContentRoot = "/tmp/c", UseOffline = true };
                settings.PlayerSettings.SpotSettings.WebUpdateTime = 123;
                settings.PlayerSettings.RebootTime.Hours = 5;
                var kennung = Guid.NewGuid();
                settings.SystemInfoSettings = new SystemInfoSettings { AppKennung = kennung };
                settings.Save();
                Assert.True(IOFile.Exists(Path.Combine(_dir, "PlayerConfig.xml")));

                settings.PlayerSettings = new PlayerSettings();
                settings.SystemInfoSettings = new SystemInfoSettings();
                Config<PlayerConfig>.Settings.Load(_dir);
                Assert.Equal("http://127.0.0.1:1/service", settings.PlayerSettings.PlayerServiceUrl);
                Assert.Equal("/tmp/c", settings.PlayerSettings.ContentRoot);
                Assert.True(settings.PlayerSettings.UseOffline);
                Assert.Equal(123, settings.PlayerSettings.SpotSettings.WebUpdateTime);
                Assert.Equal(5, settings.PlayerSettings.RebootTime.Hours);
                Assert.Equal(kennung, settings.SystemInfoSettings.AppKennung);
            }
            finally
            {
                settings.PlayerSettings = before;
                settings.SystemInfoSettings = beforeInfo;
                settings.Folder = folder;
            }
        }

        [Fact]
        public void NewsSettings_LegacyFile_KeepsSeparatorAndMessages()
        {
            var path = Path.Combine(_dir, "news.xml");
#pragma warning disable CS0612, CS0618
            new Media.NewsSettings
            {
                Settings = new Media.NewsSettings.CSettings { Direction = 2, Duration = 7, Seperator = " <+> & " },
                Nachrichten = { "<LiquidRichText>Grüße</LiquidRichText>" }
            }.SaveSettingsOld(path);
            var loaded = Media.NewsSettings.LoadSettingsOld(path);
#pragma warning restore CS0612, CS0618

            Assert.Equal(" <+> & ", loaded.Settings.Seperator);
            Assert.Equal(7, loaded.Settings.Duration);
            Assert.Contains("Grüße", loaded.Nachrichten.Single());
        }

        [Fact]
        public void File_DeCompress_UnpacksPasswordZip()
        {
            string zip = Path.Combine(_dir, "spot.xap");
            using (var stream = new ZipOutputStream(IOFile.Create(zip)) { Password = "mandant-1" })
            {
                stream.PutNextEntry(new ZipEntry("sub/index.html"));
                var bytes = System.Text.Encoding.UTF8.GetBytes("<html/>");
                stream.Write(bytes, 0, bytes.Length);
            }
            var file = new IOEx.Files.File { Path = _dir, Name = "spot", Extension = ".xap", ZipPass = "mandant-1" };
            Assert.True(file.DeCompress());
            Assert.Equal("<html/>", IOFile.ReadAllText(Path.Combine(_dir, "spot", "sub", "index.html")));
            Assert.True(XapFile.Exists(file.FullPath));

            file.DeleteZipDir();
            Assert.False(XapFile.Exists(file.FullPath));
            file.ZipPass = "falsch";
            Assert.False(file.DeCompress());
            Assert.False(XapFile.Exists(file.FullPath));
        }

        [Fact]
        public void Hashkey_GivesMd5OfFile()
        {
            string file = Path.Combine(_dir, "a.txt");
            IOFile.WriteAllText(file, "abc");
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Hashkey.Calculate(file));
            Assert.True(Hashkey.Check(file, "900150983cd24fb0d6963f7d28e17f72"));
            Assert.False(Hashkey.Check(Path.Combine(_dir, "fehlt.txt"), "900150983cd24fb0d6963f7d28e17f72"));
        }

        /// <summary>
        /// Compiles a program that sleeps a minute and starts it with mono.
        /// </summary>
        private Process StartSleeper(out string name)
        {
            name = "dalvilioSleeper" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string exe = Path.Combine(_dir, name + ".exe");
            var result = new CSharpCodeProvider().CompileAssemblyFromSource(
                new CompilerParameters { GenerateExecutable = true, OutputAssembly = exe },
                "class P { static void Main() { System.Threading.Thread.Sleep(60000); } }");
            Assert.False(result.Errors.HasErrors);

            Assert.False(SystemCommands.CheckProcessRunning(name));
            return Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\"") { UseShellExecute = false });
        }

        [Fact]
        public void SystemCommands_FindAndEndProgramRunByMono()
        {
            string name;
            using (Process process = StartSleeper(out name))
            {
                try
                {
                    Assert.True(SpinWait.SpinUntil(() => SystemCommands.CheckProcessRunning(name), 10000));
                    Assert.True(SystemCommands.CheckProcessRunning(name + ".exe"));

                    SystemCommands.KillProcess(name);
                    Assert.True(process.WaitForExit(10000));
                    Assert.False(SystemCommands.CheckProcessRunning(name));
                }
                finally
                {
                    if (!process.HasExited) process.Kill();
                }
            }
        }

        [Fact]
        public void CheckProgramm_StartMode_KillsRunningProgramOverMemoryLimit()
        {
            string name;
            using (Process process = StartSleeper(out name))
            {
                try
                {
                    Assert.True(SpinWait.SpinUntil(() => SystemCommands.CheckProcessRunning(name), 10000));
                    // A mono program takes more than one MB.
                    var info = new CheckProgrammProgrammInfo { Name = name, HandleMode = EHandleMode.Start, MaxSizeinMB = 1 };
                    Assert.True(info.CheckForHandling());
                    Assert.True(info.Handle());
                    Assert.True(process.WaitForExit(10000));
                }
                finally
                {
                    if (!process.HasExited) process.Kill();
                }
            }
        }

        [Fact]
        public void CommandlineArgs_FillsArgsDic()
        {
            CommandlineArgs.Instance.Arguments = new[] { "dalvilio.Player.Restart.exe", "delay=10", "ProcessName=dalvilio.Player.Starter", "startmode" };
            var dic = CommandlineArgs.Instance.ArgsDic;
            Assert.Equal(3, dic.Count);
            Assert.Equal("10", dic["delay"]);
            Assert.Equal("dalvilio.Player.Starter", dic["processname"]);
            Assert.Equal(string.Empty, dic["startmode"]);
        }

        [Fact]
        public void SystemInfo_RefreshFinishesWithoutDisplay()
        {
            SystemInfo.Instance.HostName = null;
            SystemInfo.Instance.Refresh();
            Assert.Equal(Environment.MachineName, SystemInfo.Instance.HostName);
            Assert.False(string.IsNullOrEmpty(SystemInfo.Instance.OsName));
            // The machine's used memory in MB, not this process's.
            double mb = double.Parse(SystemInfo.Instance.CurrentRamLoadMb);
            double used = SystemInfo.GetCurrentUsedRamlng() / 1000.0 / 1000.0;
            Assert.InRange(mb, used * 0.9, used * 1.1);
        }
    }
}
