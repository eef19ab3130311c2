/*
 * Ignores its receiver and returns a fixed GUID made entirely of ones.
 */
using System;

namespace dalvilio.Extensions;

public static class GuidExtension
{
    public static Guid One(this Guid guid)
    {
        return new Guid("11111111-1111-1111-1111-111111111111");
    }
}
