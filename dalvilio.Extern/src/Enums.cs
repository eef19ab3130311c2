namespace dalvilio.Extern
{
    /// <summary>
    /// Holds the layout enums for the player. The types are referenced as Enums.Direction,
    /// Enums.Side and so on.
    /// </summary>
    namespace Enums
    {
        #region Direction

        /// <summary>
        /// Ausdehnungsrichtung
        /// </summary>
        [System.Serializable]
        public enum Direction
        {
            /// <summary>
            /// Left, Up, Right and Down are single directions, while Vertical, Horizontal, Axis and
            /// All cover several. EnumExtensions groups them by axis, so reordering or adding
            /// members must be mirrored there.
            /// </summary>
            Left,
            Up,
            Right,
            Down,
            Vertical,
            Horizontal,
            Axis,
            All,
            None,
            Auto,
            Default,
            Backwards,
            Forwards,
            Both,
            Undefined
        }

        /// <summary>
        /// Only the three members below are defined; code that switches on this should handle each
        /// of them.
        /// </summary>
        public enum ScrollType
        {
            /// <summary>
            /// nur able ende
            /// </summary>
            ToEnd,
            /// <summary>
            /// endlos
            /// </summary>
            Endless,
            /// <summary>
            /// rückwärtz endlos
            /// </summary>
            Reverse,
            ScrollThereAndBack,
            LoopScroll,
        }
        /// <summary>
        /// NonStop scrolls continuously, while StopPerContainerSize pauses after each
        /// container-sized step.
        /// </summary>
        public enum ScrollStop
        {
            NonStop,
            StopPerContainerSize,
            Scroll,
            Yes,
        }

        /// <summary>
        /// Rechts links oben unten
        /// </summary>
        public enum Side
        {
            /// <summary>
            /// None means no side, so callers should check for it before using the value
            /// geometrically.
            /// </summary>
            Left,
            Top,
            Right,
            Bottom,
            None
        }

        /// <summary>
        /// Ist on oder off time
        /// </summary>
        public enum TimeType
        {
            /// <summary>
            /// Marks whether an SocTime entry belongs to the on list or the off list.
            /// </summary>
            On, Off
        }
        #endregion

        #region Stretch
        /// <summary>
        /// Dehnung
        /// </summary>
        public enum eFill
        {
            /// <summary>
            /// ParentWidth and ParentHeight size against the parent along one axis only, unlike the
            /// other modes.
            /// </summary>
            None,
            Stretch,
            Fill,
            UniformToFill,
            ParentWidth,
            ParentHeight,
            Maximum,
            Uniform,
            Proportional,
            StretchToFill,
            SIZE,
            STRETCH,
            UniformFill,
            UniformHorizontal,
            UniformVertikal,
            Ignore,
        }

        /// <summary>
        /// Typ eines Sektors (HeadSwitchLayoutRegion.SektorTyp)
        /// </summary>
        public enum SektorTyp
        {
            Text,
            Navigation = 8
        }
        #endregion
    }
}
