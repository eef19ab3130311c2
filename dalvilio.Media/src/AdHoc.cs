/*
 * Describes an ad-hoc playlist as a File subtype. It holds a list of Containers, each running from
 * Start to End and holding Blocks, and each Block holds an ordered list of Content items that
 * point at an image or video Source with its own length and start and end times. These classes
 * only hold data; nothing here plays, checks or sorts them. The setters compare
 * Extern.Objects.Time values and lists by reference. The nested lists start empty for each
 * instance, except Containers on AdHoc itself.
 */
using System;
using System.Collections.Generic;

namespace dalvilio.Media
{
    public class AdHoc : File
    {
        /// <summary>
        /// The constructor does not create this list, so Containers reads null until a list is
        /// assigned; add containers only after setting one.
        /// </summary>
        private List<Container> _containers;

        public List<AdHoc.Container> Containers
        {
            get
            {
                return this._containers;
            }
            set
            {
                this._containers = value;
            }
        }

        /// <summary>
        /// One time window of the playlist; Start and End both default to Extern.Objects.Time.Now
        /// as evaluated when the container is created, and Blocks starts as an empty list owned by
        /// this instance.
        /// </summary>
        public class Container
        {
            private Extern.Objects.Time _Startfield = Extern.Objects.Time.Now;
            private Extern.Objects.Time _Endfield = Extern.Objects.Time.Now;
            private List<Block> _blocksfield = new List<Block>();

            public Extern.Objects.Time Start
            {
                get
                {
                    return this._Startfield;
                }
                set
                {
                    // The value is stored only when it is a different reference, so assigning the
                    // instance already held changes nothing.
                    if (!object.ReferenceEquals(value, this._Startfield))
                    {
                        this._Startfield = value;
                    }
                }
            }

            public Extern.Objects.Time End
            {
                get
                {
                    return this._Endfield;
                }
                set
                {
                    if (!object.ReferenceEquals(value, this._Endfield))
                    {
                        this._Endfield = value;
                    }
                }
            }

            public List<Block> Blocks
            {
                get
                {
                    return this._blocksfield;
                }
                set
                {
                    if (!object.ReferenceEquals(value, this._blocksfield))
                    {
                        this._blocksfield = value;
                    }
                }
            }
        }

        /// <summary>
        /// A numbered group of Content items inside a Container; ID starts at -1 and ContentList
        /// starts as an empty list owned by this block.
        /// </summary>
        public class Block
        {
            private int _IDfield = -1;
            private List<Content> _ContentListfield = new List<Content>();

            public int ID
            {
                get { return this._IDfield; }
                set
                {
                    // int.Equals compares by value, so setting the current ID again is a no-op.
                    if (!value.Equals(this._IDfield))
                    {
                        this._IDfield = value;
                    }
                }
            }

            public List<Content> ContentList
            {
                get { return this._ContentListfield; }
                set
                {
                    if (!object.ReferenceEquals(value, this._ContentListfield))
                    {
                        this._ContentListfield = value;
                    }
                }
            }
        }

        public class Content
        {
            public enum ContentType
            {
                Image,
                Video
            }

            private int _IDfield = -1;

            /// <summary>
            /// With no initializer this is ContentType.Image, the enum's first member with value 0,
            /// until it is set.
            /// </summary>
            private ContentType _ContTypefield;

            private string _Sourcefield;

            /// <summary>
            /// Length and EndTime default to Time.Never, while StartTime defaults to Time.Now,
            /// taken when the item is created.
            /// </summary>
            private Extern.Objects.Time _Lengthfield = Extern.Objects.Time.Never;
            private Extern.Objects.Time _StartTimefield = Extern.Objects.Time.Now;
            private Extern.Objects.Time _EndTimefield = Extern.Objects.Time.Never;

            public int ID
            {
                get
                {
                    return this._IDfield;
                }
                set
                {
                    if (!value.Equals(this._IDfield))
                    {
                        this._IDfield = value;
                    }
                }
            }

            public ContentType ContType
            {
                get
                {
                    return this._ContTypefield;
                }
                set
                {
                    if (!value.Equals(this._ContTypefield))
                    {
                        this._ContTypefield = value;
                    }
                }
            }

            public string Source
            {
                get
                {
                    return this._Sourcefield;
                }
                set
                {
                    // The string != operator compares by value, so an equal string held in another
                    // instance is not stored again.
                    if (value != this._Sourcefield)
                    {
                        this._Sourcefield = value;
                    }
                }
            }

            public Extern.Objects.Time Length
            {
                get
                {
                    return this._Lengthfield;
                }
                set
                {
                    if (!object.ReferenceEquals(value, this._Lengthfield))
                    {
                        this._Lengthfield = value;
                    }
                }
            }

            public Extern.Objects.Time StartTime
            {
                get
                {
                    return this._StartTimefield;
                }
                set
                {
                    if (!object.ReferenceEquals(value, this._StartTimefield))
                    {
                        this._StartTimefield = value;
                    }
                }
            }

            public Extern.Objects.Time EndTime
            {
                get
                {
                    return this._EndTimefield;
                }
                set
                {
                    if (!object.ReferenceEquals(value, this._EndTimefield))
                    {
                        this._EndTimefield = value;
                    }
                }
            }
        }

        /// <summary>
        /// Applies only the base File defaults and leaves Containers null.
        /// </summary>
        public AdHoc()
            : base()
        {
        }


    }
}
