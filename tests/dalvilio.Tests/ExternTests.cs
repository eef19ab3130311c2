using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Xml.Serialization;
using dalvilio.Extern.Objects;
using dalvilio.Extern.Playlist.Model;
using Xunit;

namespace dalvilio.Tests
{
    public class ExternTests
    {
        // the moment as an offset from today's midnight (yesterday negative, tomorrow past 24 h), so no test crosses midnight
        private static Time At(DateTime dt) => Time.FromMilliseconds((dt - DateTime.Today).TotalMilliseconds);

        /// <summary>
        /// Builds one exclusive block with one par holding sequence "s1" in region "r1". SetEnd
        /// runs only after Begin and Duration are assigned, because the tests read End.
        /// </summary>
        private static BodyExcl Excl(DateTime begin, TimeSpan duration, params BodyExclParSeqXap[] xaps)
        {
            var excl = new BodyExcl { Begin = At(begin), Duration = duration };
            // Region "r1" is the one the layouts "main" and "second" hold below, while "other"
            // holds only "r9".
            var seq = new BodyExclParSeq { Id = "s1", Region = "r1" };
            seq.Content.AddRange(xaps);
            excl.Pars.Add(new BodyExclPar { Sequenzen = new List<BodyExclParSeq> { seq } });
            excl.SetEnd();
            return excl;
        }

        /// <summary>
        /// A ten-second spot whose source and file source share the name; defect spots are skipped
        /// when stepping.
        /// </summary>
        private static BodyExclParSeqXap Xap(string name, bool defect = false) =>
            new BodyExclParSeqXap { Source = name, FileSource = name, Duration = TimeSpan.FromSeconds(10), IsDefect = defect };

        [Fact]
        public void ActiveExclusiveIsChosenByTimeOfDay()
        {
            var now = DateTime.Now;
            var body = new Body();
            // "over" runs from 2 h to 1 h ago, and "running" from 30 min ago to 90 min ahead.
            var over = Excl(now.AddHours(-2), TimeSpan.FromHours(1));
            var running = Excl(now.AddMinutes(-30), TimeSpan.FromHours(2));
            var endless = Excl(now.AddMinutes(-1), TimeSpan.MaxValue);
            // "endless" stays out of this body so it cannot cover "now"; it is checked alone
            // further down.
            body.Exclusives.AddRange(new[] { over, running });

            Assert.Same(running, body.GetExclusive(now));
            // An hour and a half ago only "over" was running.
            Assert.Same(over, body.GetExclusive(now.AddHours(-1.5)));
            // Two hours ahead "running" has ended at +90 min, and nothing else covers that moment.
            Assert.Null(body.GetExclusive(now.AddHours(2)));
            Assert.True(body.IsLastExclusive(running));

            // the screen shows the layouts holding the block's regions in turn
            var head = new HeadSwitch();
            head.Layouts.AddRange(new[] { "other", "main", "second" }.Select(n => new HeadSwitchLayout { Name = n,
                Regionen = { new HeadSwitchLayoutRegion { Id = n == "other" ? "r9" : "r1" } } }));
            // "other" lacks "r1", so it is never chosen: main, second, then wrapping back to main.
            Assert.Equal(new[] { "main", "second", "main" }, Enumerable.Range(0, 3).Select(i => head.GetNextLayout(running).Name));

            // the block 010 builds for a playlist without exclusives: begins now and never ends
            Assert.True(endless.End.IsAfterNow);
            Assert.Same(endless, new Body { Exclusives = { endless } }.GetActExclusive());
        }

        [Fact]
        public void SequenceStepsThroughSpotsAndSkipsDefect()
        {
            var seq = new BodyExclParSeq();
            seq.Content.AddRange(new[] { Xap("a"), Xap("b", true), Xap("c") });

            // "b" is defect, so the steps go a, c, then wrap to a.
            Assert.Equal(new[] { "a", "c", "a" }, new[] { seq.GetNextXap(), seq.GetNextXap(), seq.GetNextXap() }.Select(x => x.Source));
            // After Reset, stepping back wraps from the start to the last usable spot, c, and then
            // skips b to reach a.
            seq.Reset();
            Assert.Equal("c", seq.GetLastXap().Source);
            Assert.Equal("a", seq.GetLastXap().Source);

            Assert.Equal("a", seq.GetNextXap(seq.GetXap(2)).Source); // wraps after the last
            Assert.Equal("c", seq.GetLastXap(seq.GetXap(0)).Source); // and before the first
            // Only non-defect spots count: three spots minus b gives 2.
            Assert.Equal(2, seq.XapCount());
        }

        [Fact]
        public void StepBackFromBeyondTheEndClampsToTheLastSpot()
        {
            var seq = new BodyExclParSeq();
            seq.Content.AddRange(new[] { Xap("a"), Xap("b"), Xap("c"), Xap("d"), Xap("e") });
            // Leaves the position on "e", index 4.
            seq.GetXap(4);
            // the sequence shrinks (new content) while the position stands behind its end
            seq.Content = new List<BodyExclParSeqXap> { Xap("a"), Xap("b", true) };

            // Index 4 lies behind the two new spots. Stepping back clamps to the last spot, b,
            // which is defect, so a comes out.
            Assert.Equal("a", seq.GetLastXap().Source);
        }

        [Fact]
        public void PlaylistRaisesExclusiveStartAndEndAtTheirTimes()
        {
            var now = DateTime.Now;
            var playlist = new Extern.Playlist.Model.Playlist();
            // Begins in 0.5 s and lasts 3 s, so the start falls inside the 3 s wait and the end
            // near 3.5 s inside the 6 s wait.
            var excl = Excl(now.AddMilliseconds(500), TimeSpan.FromSeconds(3), Xap("a"));
            playlist.Body.Exclusives.Add(excl);
            var started = new ManualResetEventSlim();
            var ended = new ManualResetEventSlim();
            playlist.ExclusiveStarted += (model, sender) => started.Set();
            playlist.ExclusiveEnded += (model, sender) => ended.Set();

            playlist.Start();
            // The begin is still 500 ms away, so Start must not raise the event at once.
            Assert.False(started.IsSet);
            Assert.True(started.Wait(3000));
            Assert.Same(excl, playlist.Body.GetActExclusive());
            Assert.True(ended.Wait(6000));
            Assert.Null(playlist.Body.GetActExclusive());
            playlist.Stop();
        }

        [Fact]
        public void RunningExclusiveResetsItsSequencesBeforeTheStartEvent()
        {
            // Began a minute ago, so Start finds it already running.
            var excl = Excl(DateTime.Now.AddMinutes(-1), TimeSpan.FromHours(1), Xap("a"), Xap("b"));
            var seq = excl.Pars[0].Sequenzen[0];
            // Moves the position first, so an old position that survived into the start event
            // would show in the index.
            seq.GetNextXap();
            excl.ExclusiveStarted += sender => seq.GetNextXap();

            excl.Start();
            Assert.Equal(1, seq.GetActIndex()); // reset, then the handler's first step
            excl.Stop();
        }

        [Fact]
        public void TimeRanges()
        {
            var now = DateTime.Now;
            var later = At(now.AddHours(1));
            var earlier = At(now.AddHours(-1));

            // The one-minute tolerance absorbs the time passing since "now" was taken.
            Assert.InRange(later.GetRange().TotalMinutes, 59, 61);
            // GetRange is signed: a past time gives a negative span.
            Assert.InRange(earlier.GetRange().TotalMinutes, -61, -59);
            Assert.InRange(later.GetRangeTotal().TotalMinutes, 59, 61);
            Assert.InRange(earlier.GetRangeTotal().TotalHours, 22.9, 23.1); // next occurrence is tomorrow
            Assert.True(later.IsAfter(earlier));
            Assert.True(earlier.IsBeforeNow && later.IsAfterNow);
            // 1:45 plus 45 minutes carries into the hours, giving 2:30.
            Assert.Equal(new TimeSpan(2, 30, 0), new Time { Hours = 1, Minutes = 45 }.AddMinutes(45).ToTimeSpan());
            // Adding the seconds of TimeSpan.MaxValue must still land after now rather than wrap
            // into the past.
            Assert.True(Time.Now.AddSeconds(TimeSpan.MaxValue.TotalSeconds).IsAfterNow);
        }

        [Fact]
        public void WeekGivesTodaysAndTomorrowsTime()
        {
            var now = DateTime.Now;
            var week = new Week();
            var times = new[] { week.Sonntag = At(now.AddHours(1)), week.Montag = At(now.AddHours(1)), week.Dienstag = At(now.AddHours(1)),
                week.Mittwoch = At(now.AddHours(1)), week.Donnerstag = At(now.AddHours(1)), week.Freitag = At(now.AddHours(1)), week.Samstag = At(now.AddHours(1)) };
            // DayOfWeek counts Sunday as 0, matching the array order starting with Sonntag.
            var today = times[(int)now.DayOfWeek];
            var tomorrow = times[((int)now.DayOfWeek + 1) % 7];
            // Tomorrow's time is made different from today's.
            tomorrow.Hours = 5;

            Assert.Same(today, week.Today());
            Assert.Same(tomorrow, week.Tomorrow());
            Assert.InRange(week.GetTimeSpan().TotalMinutes, 59, 61);
            today.Hours -= 2;
            // Today's time now lies an hour in the past, and the span is zero rather than
            // negative.
            Assert.Equal(TimeSpan.Zero, week.GetTimeSpan());
        }

        [Fact]
        public void PlaylistSurvivesThePlaylistFileAndThePipe()
        {
            var playlist = new Extern.Playlist.Model.Playlist { Type = Extern.Playlist.Model.Playlist.PlaylistType.Default };
            var seq = new BodyExclParSeq { Id = "s1" };
            seq.Content.Add(Xap("a"));
            seq.AdHocContent.Add(new AdHocContainer { Containers = new List<AdHocContainer.CommercialBlock>
                { new AdHocContainer.CommercialBlock { ContentList = { new AdHocContainer.Content { Xap = Xap("ad") } } } } });
            // No Begin is set; only the duration is checked after the round trip.
            playlist.Body.Exclusives.Add(new BodyExcl { Duration = TimeSpan.FromHours(1), Pars = { new BodyExclPar { Sequenzen = { seq } } } });

            // PlaylistManager saves and loads playlists with the XmlSerializer
            var xml = new XmlSerializer(typeof(Extern.Playlist.Model.Playlist));
            var text = new StringWriter();
            xml.Serialize(text, playlist);
            var loaded = (Extern.Playlist.Model.Playlist)xml.Deserialize(new StringReader(text.ToString()));
            Assert.Equal("a", loaded.GetSpots().Single().Source);
            Assert.Equal(TimeSpan.FromHours(1), loaded.Body.Exclusives[0].Duration);

            // the data manager hands playlists to the player over the pipe (BinaryFormatter)
            var stream = new MemoryStream();
            new BinaryFormatter().Serialize(stream, playlist);
            // Rewinds, or the formatter would read from the end of the stream.
            stream.Position = 0;
            var received = (Extern.Playlist.Model.Playlist)new BinaryFormatter().Deserialize(stream);
            var container = received.Body.Exclusives[0].Pars[0].Sequenzen[0].AdHocContent.Single();
            var canStart = new ManualResetEventSlim();
            // Set on the received copy, so listening is proved on an object that came through the
            // formatter.
            container.CanStartTime = Time.Now.AddSeconds(0.3);
            container.StartListen(c => canStart.Set());
            Assert.True(canStart.Wait(3000));
        }
    }
}
