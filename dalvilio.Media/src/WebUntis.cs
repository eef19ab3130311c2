/*
 * A File type that carries three public Guid fields, each Guid.Empty by default.
 */
using System;

namespace dalvilio.Media
{
    public class WebUntis : File
    {
        public Guid MandantId;
        public Guid BenutzerId;
        public Guid SpotID;
    }
}
