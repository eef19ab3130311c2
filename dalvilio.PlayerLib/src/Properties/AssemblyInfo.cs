using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("dalvilio.Tests")]
