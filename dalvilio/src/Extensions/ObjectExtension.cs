/*
 * Object helpers: serialization to a string through Serializing.SerializeSerObject, with failures
 * logged and turned into null, and a loose test for whether a value is numeric.
 */
using dalvilio.IOEx.Serializing;
using NLog;
using System;

namespace dalvilio.Extensions
{
    public static class ObjectExtension
    {
        private static readonly ILogger logger = LogManager.GetCurrentClassLogger();

        public static string Serialized(this object pobj)
        {
            try
            {
                return Serializing.SerializeSerObject(pobj);
            }
            catch (System.Exception ex)
            {
                // The exception is logged and swallowed, so callers must treat a null result as
                // failure.
                logger.Error(ex);
                return null;
            }
        }

        [System.Diagnostics.Contracts.Pure]
        public static bool IsNumeric(this object expression)
        {
            if (expression == null || expression is DateTime)
                return false;

            // Boolean counts as numeric here, while DateTime was already rejected above.
            if (expression is Int16 || expression is Int32 || expression is Int64 || expression is Decimal || expression is Single || expression is Double || expression is Boolean)
                return true;

            // Every other value is tried through Double.Parse on its text in the current culture,
            // e.g. a byte 7 parses "7" and passes, while "abc" throws, is caught and gives false.
            try
            {
                if (expression is string)
                    Double.Parse(expression as string);
                else
                    Double.Parse(expression.ToString());
                return true;
            }
            catch { }
            return false;
        }
    }
}
