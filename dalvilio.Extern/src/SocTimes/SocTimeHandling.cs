/*
 * Appends seven default SocTime entries, TimeIndex 1 to 7, to caller-supplied lists, marked On or
 * Off depending on the list.
 */
using System.Collections.Generic;
using dalvilio.Extern.Objects;

namespace dalvilio.Extern.SocTimes
{
    public static class SocTimeHandling
    {
        /// <summary>
        /// Appends rather than replaces, so calling twice on one list leaves fourteen entries. A
        /// null list throws NullReferenceException on the first Add, and the ref parameter is never
        /// reassigned.
        /// </summary>
        public static void GetSocDefaultOnTimeList(ref List<SocTime> onTimes)
        {
            onTimes.Add(new SocTime { TimeIndex = 1, TimeType = Enums.TimeType.On });
            onTimes.Add(new SocTime { TimeIndex = 2, TimeType = Enums.TimeType.On });
            onTimes.Add(new SocTime { TimeIndex = 3, TimeType = Enums.TimeType.On });
            onTimes.Add(new SocTime { TimeIndex = 4, TimeType = Enums.TimeType.On });
            onTimes.Add(new SocTime { TimeIndex = 5, TimeType = Enums.TimeType.On });
            onTimes.Add(new SocTime { TimeIndex = 6, TimeType = Enums.TimeType.On });
            onTimes.Add(new SocTime { TimeIndex = 7, TimeType = Enums.TimeType.On });
        }
        public static void GetSocDefaultOffTimeList(ref List<SocTime> offTimes)
        {
            offTimes.Add(new SocTime { TimeIndex = 1, TimeType = Enums.TimeType.Off });
            offTimes.Add(new SocTime { TimeIndex = 2, TimeType = Enums.TimeType.Off });
            offTimes.Add(new SocTime { TimeIndex = 3, TimeType = Enums.TimeType.Off });
            offTimes.Add(new SocTime { TimeIndex = 4, TimeType = Enums.TimeType.Off });
            offTimes.Add(new SocTime { TimeIndex = 5, TimeType = Enums.TimeType.Off });
            offTimes.Add(new SocTime { TimeIndex = 6, TimeType = Enums.TimeType.Off });
            offTimes.Add(new SocTime { TimeIndex = 7, TimeType = Enums.TimeType.Off });
        }

        /// <summary>
        /// The on list is filled first, so a null onTimes throws before offTimes is touched;
        /// passing one list for both gives seven On entries followed by seven Off entries.
        /// </summary>
        public static void GetSocDefaultTimeLists(ref List<SocTime> onTimes, ref List<SocTime> offTimes)
        {
            GetSocDefaultOnTimeList(ref onTimes);
            GetSocDefaultOffTimeList(ref offTimes);
        }
    }
}
