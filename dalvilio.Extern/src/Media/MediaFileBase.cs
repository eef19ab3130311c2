using System;
using System.Collections.Generic;
using System.Windows;
using dalvilio.Extern.Enums;

namespace dalvilio.Extern.Media
{
    /// <summary>
    /// Gemeinsame Einstellungen aller Mediendateien (Spot-Konfiguration)
    /// </summary>
    [Serializable]
    public class MediaFileBase
    {
        public Guid Id { get; set; }
        public string Title { get; set; } = string.Empty;
        public MediaTimeSpan Duration { get; set; } = new MediaTimeSpan();
        public MediaTimeSpan DurationPerPage { get; set; } = new MediaTimeSpan();
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public double OriginalWidth { get; set; }
        public double OriginalHeight { get; set; }
        public string PreviewImageFileName { get; set; } = string.Empty;
        public string ThumbnailImageFileName { get; set; } = string.Empty;
        public string StartFileName { get; set; } = string.Empty;
        public int Priority { get; set; }
        public int PageCount { get; set; }
        public List<string> FileNameList { get; set; } = new List<string>();
        public List<string> Attachments { get; set; } = new List<string>();
        public eFill Fill { get; set; } = eFill.None;
        public eFill FullScreenFill { get; set; } = eFill.None;
        public bool AutoLoop { get; set; }
        public bool Crop { get; set; }
        public System.Drawing.Rectangle CropRectangle { get; set; }
        public bool Reflow { get; set; }
        public bool PlayFullContent { get; set; }
        public bool HandleTouch { get; set; }
        public bool ResizeAfterTouch { get; set; }
        public bool TransparentBackground { get; set; }
        public DateTime InsDat { get; set; }
        public DateTime UpdDat { get; set; }
        public ScrollingSettings ScrollingSettings { get; set; } = new ScrollingSettings();
        public HorizontalAlignment SpotHorizontalAlignment { get; set; } = HorizontalAlignment.Center;
        public HorizontalAlignment SpotHorizontalAlignmentFullScreen { get; set; } = HorizontalAlignment.Center;
        public VerticalAlignment SpotVerticalAlignment { get; set; } = VerticalAlignment.Center;
        public VerticalAlignment SpotVerticalAlignmentFullScreen { get; set; } = VerticalAlignment.Center;
    }
}
