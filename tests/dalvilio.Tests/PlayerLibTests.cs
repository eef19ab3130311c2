using System;
using System.IO;
using System.Linq;
using dalvilio.Extern.PlayerService;
using dalvilio.PlayerLib;
using dalvilio.PlayerLib.Controls.N24Nachrichten;
using dalvilio.PlayerLib.Controls.News;
using dalvilio.PlayerserviceConnector;
using Xunit;

namespace dalvilio.Tests
{
    /// <summary>
    /// The parts of the player library that run without WPF.
    /// </summary>
    public class PlayerLibTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance per test, so each test gets its own folder.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), "PlayerLibTests_" + Guid.NewGuid().ToString("N"));

        public PlayerLibTests()
        {
            Directory.CreateDirectory(_root);
        }

        public void Dispose()
        {
            // A folder that cannot be removed must not fail the test.
            try { Directory.Delete(_root, true); } catch (IOException) { }
        }

        [Fact]
        public void NewsFeed_GivesOneNewsObjectPerEntry_WithMediaBesideTheFeed()
        {
            var feed = Path.Combine(_root, "sport.xml");
            File.WriteAllText(feed,
                "<news><item><headline>Tor</headline><subline>1:0</subline><textmessage>Text</textmessage>" +
                "<video>clip.mp4</video><image>bild.jpg</image></item>" +
                "<item><headline>Aus</headline><video></video></item></news>");

            var news = NewsObjectManager.GetNewsObjects(new Uri(feed));

            Assert.Equal(new[] { "Tor", "Aus" }, news.Select(n => n.Headline));
            // The category comes from the feed's file name in upper case: "sport.xml" gives
            // "SPORT".
            Assert.Equal("SPORT", news[0].Category);
            Assert.True(news[0].HasVideo);
            // Media names resolve against the feed's own folder.
            Assert.Equal(Path.Combine(_root, "clip.mp4"), news[0].VideoFile);
            Assert.Equal(Path.Combine(_root, "bild.jpg"), news[0].ImageFile);
            // An empty video element counts as no video.
            Assert.False(news[1].HasVideo);
            // A missing feed gives an empty list, not an exception.
            Assert.Empty(NewsObjectManager.GetNewsObjects(new Uri(Path.Combine(_root, "missing.xml"))));
        }

        [Fact]
        public void HtmlParse_RemovesLineBreakTags_AlsoOneThatMovesToTheStart()
        {
            Assert.Equal("a&nbsp;b", HtmlParse.EntferneHtmlUmbrueche("a<br>b"));
            // The closing tag before the break is removed, leaving the &nbsp; at the start.
            Assert.Equal("&nbsp;x", HtmlParse.EntferneHtmlUmbrueche("</p><br>x"));
            // The table tags go, one &nbsp; is left at the start, and inline tags such as <b>
            // stay.
            Assert.Equal("&nbsp;a<b>b</b>", HtmlParse.EntferneHtmlUmbrueche("<table><tr>a<b>b</b></tr></table>"));
        }

        [Fact]
        public void SpotEvents_StayQueuedUntilTheServiceConfirmsThem()
        {
            // Nothing listens on this URL yet, so the first send cannot reach the service.
            Connector.Instance.ServiceUrl = ConnectorTests.FreeUrl();
            var playerEvent = new PlayerEvent
            {
                EventId = Guid.NewGuid(),
                EventTime = DateTime.UtcNow,
                EventType = 1,
                EventInfo = new AdHocEventInfo { SpotId = Guid.NewGuid() }
            };

            // The service is not reachable yet: the event stays queued and goes with the next send.
            PlayerEventManager.Instance.AddEvent(playerEvent);
            PlayerEventManager.Instance.SendEvents();

            var content = Path.Combine(_root, "content");
            Directory.CreateDirectory(Path.Combine(content, "playlists"));
            using (var server = new global::PlayerService.Server(Connector.Instance.ServiceUrl, content))
            {
                server.Start();
                // This send has to carry the event queued while the service was away.
                PlayerEventManager.Instance.SendEvents();
            }

            // The server writes uploads beside the content folder, under the same name with
            // "_uploads".
            Assert.Contains(playerEvent.EventId.ToString(), File.ReadAllText(Path.Combine(content + "_uploads", "events.log")));
        }
    }
}
