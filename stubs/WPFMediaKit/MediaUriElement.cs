// Stand-in for WPFMediaKit (DirectShow video playback for WPF): MediaUriElement with the members the
// player calls. No video is decoded: a source that names an existing file opens (MediaOpened, natural
// size 0x0, so the caller keeps its size); a missing file raises MediaFailed. Play/Pause/Close do
// nothing, Stop rewinds.
using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using WPFMediaKit.DirectShow.MediaPlayers;

namespace WPFMediaKit.DirectShow.MediaPlayers
{
    public enum MediaState
    {
        Manual,
        Play
    }

    public enum MediaPositionFormat
    {
        MediaTime,
        Frame,
        None
    }

    public enum VideoRendererType
    {
        VideoMixingRenderer9
    }

    public class MediaFailedEventArgs : EventArgs
    {
        public MediaFailedEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; }
    }
}

namespace WPFMediaKit.DirectShow.Controls
{
    public class MediaUriElement : FrameworkElement
    {
        private Uri _source;

        public MediaState LoadedBehavior { get; set; } = MediaState.Play;
        public MediaPositionFormat PreferedPositionFormat { get; set; }
        public VideoRendererType VideoRenderer { get; set; }
        public double Volume { get; set; } = 1;
        public Stretch Stretch { get; set; } = Stretch.Uniform;
        public bool Loop { get; set; }
        public long MediaPosition { get; set; }
        public int NaturalVideoWidth { get; private set; }
        public int NaturalVideoHeight { get; private set; }

        public event RoutedEventHandler MediaOpened;
        public event RoutedEventHandler MediaEnded;
        public event EventHandler<MediaFailedEventArgs> MediaFailed;

        public Uri Source
        {
            get => _source;
            set
            {
                _source = value;
                if (value == null) return;
                if (value.IsFile && !File.Exists(value.LocalPath))
                {
                    MediaFailed?.Invoke(this, new MediaFailedEventArgs(new FileNotFoundException("File not found", value.LocalPath)));
                    return;
                }
                MediaOpened?.Invoke(this, new RoutedEventArgs());
            }
        }

        public void Play()
        {
        }

        public void Pause()
        {
        }

        public void Stop()
        {
            MediaPosition = 0;
        }

        public void Close()
        {
        }
    }
}
