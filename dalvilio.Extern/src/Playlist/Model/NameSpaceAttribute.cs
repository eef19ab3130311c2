using System;

namespace dalvilio.Extern.Playlist.Model
{
    /// <summary>
    /// Gibt den XML-Namensraum an, zu dem eine Klasse des Planes gehört
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class NameSpaceAttribute : Attribute
    {
        public NameSpaceAttribute(string ns)
        {
        }
    }

    /// <summary>
    /// Kennungen des Programms
    /// </summary>
    public static class ProgramId
    {
        public static class Namespace
        {
            /// <summary>XML-Namensraum der Xap-Pläne, Version 1.0</summary>
            public const string Xap1_0 = "urn:dalvilio:xap:1.0";
        }
    }
}
