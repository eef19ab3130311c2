using System;
using System.IO;
using System.Linq;
using dalvilio.Extern.PlayerService;
using dalvilio.IOEx.Serializing;
using dalvilio.PlayerserviceConnector;
using Xunit;
using Playlist = dalvilio.Extern.Playlist.Model.Playlist;

namespace dalvilio.Tests
{
    public class ConnectorTests : IDisposable
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), "ConnectorTests_" + Guid.NewGuid().ToString("N"));
        private global::PlayerService.Server _server;

        internal static string FreeUrl()
        {
            return string.Format("http://127.0.0.1:{0}/DataService.asmx", DataManagerTests.FreePort());
        }

        private Connector StartService(Guid mandant)
        {
            var content = Path.Combine(_root, "content");
            Directory.CreateDirectory(Path.Combine(content, "playlists"));
            Directory.CreateDirectory(Path.Combine(content, "sub"));
            File.WriteAllText(Path.Combine(content, "a.txt"), "eins");
            File.WriteAllBytes(Path.Combine(content, "sub", "b.xap"), new byte[] { 1, 2, 3 });
            var playlist = new Playlist { Type = Playlist.PlaylistType.Default, EinteilungName = "Test", DynamicName = "p.json" };
            File.WriteAllText(Path.Combine(content, "playlists", "p.json"), Serializing.SerializeJson(playlist));
            _server = new global::PlayerService.Server(FreeUrl(), content) { MandantId = mandant };
            _server.Start();
            return new Connector { ServiceUrl = _server.ServiceUrl };
        }

        [Fact]
        public void Update_ReturnsFilesAndPlaylistsOfTheContentFolder()
        {
            var mandant = Guid.NewGuid();
            var connector = StartService(mandant);

            var response = connector.Update(new UpdateRequest { Status = new BildschirmStatus() });

            Assert.NotNull(response);
            Assert.True(response.Update);
            Assert.Equal(mandant, response.MandantId);
            Assert.Equal(new[] { "a.txt", "b.xap" }, response.Files.Select(x => x.FileName).OrderBy(x => x));
            Assert.Equal("p.json", response.Playlists.Single().DynamicName);
        }

        [Fact]
        public void SubmitEvents_ReturnsTheStoredEventIds()
        {
            var connector = StartService(Guid.Empty);
            var events = Enumerable.Range(0, 2).Select(i => new PlayerEvent
            {
                EventId = Guid.NewGuid(),
                EventTime = DateTime.Now,
                EventType = i,
                EventInfo = new AdHocEventInfo { SpotId = Guid.NewGuid() }
            }).ToList();

            var ids = connector.SubmitEvents(events);

            Assert.Equal(events.Select(x => x.EventId), ids);
        }

        [Fact]
        public void NothingListening_GivesTheErrorPath()
        {
            var connector = new Connector { ServiceUrl = FreeUrl() };

            Assert.Null(connector.Update(new UpdateRequest { Status = new BildschirmStatus() }));
            Assert.Empty(connector.SubmitEvents(new[] { new PlayerEvent { EventId = Guid.NewGuid(), EventInfo = new AdHocEventInfo() } }));
        }

        public void Dispose()
        {
            _server?.Dispose();
            try
            {
                Directory.Delete(_root, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
