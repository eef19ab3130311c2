/*
 * A File type that carries four public Guid fields, each Guid.Empty by default.
 */
using System;

namespace dalvilio.Media
{
    public class SubstitutionMedia : File
    {
        public Guid MandantId;
        public Guid BenutzerId;
        public Guid SpotID;
        public Guid SchoolId;
    }
}
