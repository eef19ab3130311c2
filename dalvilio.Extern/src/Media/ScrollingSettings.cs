using System;
using dalvilio.Extern.Enums;
using dalvilio.Extern.Objects;

namespace dalvilio.Extern.Media
{
    /// <summary>
    /// Laufeinstellungen eines Spots: je TickSpeed wird um ScrollAmount in ScrollDirection weitergeschoben
    /// </summary>
    [Serializable]
    public class ScrollingSettings
    {
        public double ScrollAmount { get; set; }
        public Direction ScrollDirection { get; set; } = Direction.None;
        public ScrollStop ScrollStop { get; set; } = ScrollStop.NonStop;
        public ScrollType ScrollType { get; set; } = ScrollType.ToEnd;
        public bool StopOnTouch { get; set; }
        /// <summary>Wartezeit beim Anhalten</summary>
        public Time StopTime { get; set; } = new Time();
        /// <summary>Zeit zwischen zwei Schritten</summary>
        public Time TickSpeed { get; set; } = Time.FromMilliseconds(10);
    }
}
