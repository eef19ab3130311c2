/*
 * Turns line-breaking HTML tags in a string into spaces or removes them. Opening br, p, hr and tr
 * tags become "&nbsp;", and closing p, tr and table tags, as well as opening table tags, are
 * dropped. The single static method walks from one "<" to the next and cuts out the text up to the
 * following ">". It replaces every copy of that exact tag text at once, then moves its scan
 * position by the change in length. On any exception it logs the error and returns the string as
 * far as it had been rewritten; a null input comes back as null.
 */
using System;
using NLog;

namespace dalvilio.PlayerLib.Controls.News
{
    class HtmlParse
    {
        static private NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        public static string EntferneHtmlUmbrueche(string sHtml)
        {
            try
            {
                var iIndex = 0;

                // The last "<" is looked up again on every pass because each replacement changes
                // the length of the string. With no "<" at all the bound is -1 and the input is
                // returned unchanged.
                while (iIndex <= sHtml.LastIndexOf("<", StringComparison.Ordinal))
                {
                    // The loop bound guarantees a "<" at or after iIndex, so this finds the start
                    // of the next tag.
                    iIndex = sHtml.ToLower().IndexOf("<", iIndex, StringComparison.Ordinal);
                    if (iIndex > -1)
                    {
                        if (sHtml.Length > iIndex && sHtml[iIndex] == '<')
                        {
                            // iMove is one past the closing ">". If a "<" is never closed, iMove
                            // is 0, the length passed to Substring is negative, it throws, and the
                            // catch returns the string as rewritten so far.
                            var iMove = sHtml.IndexOf('>', iIndex + 1) + 1;
                            var sSubString = sHtml.Substring(iIndex, iMove - iIndex);
                            // Only these exact lower- and upper-case prefixes match, so "<Br>" is
                            // kept. The hr, tr and table checks below match lower case only.
                            if (sSubString.StartsWith("<br") | (sSubString.StartsWith("<BR")))
                            {
                                // Replace rewrites every occurrence of this exact tag text, so
                                // later copies are already gone when the scan reaches them.
                                sHtml = sHtml.Replace(sSubString, "&nbsp;");
                                // Shifts the position by the length change. "<br>" (4 chars) at 1
                                // becoming "&nbsp;" (6) moves it to 3, then to 4 below.
                                iIndex -= (sSubString.Length - "&nbsp;".Length);
                            }
                            else if (sSubString.StartsWith("<p") | (sSubString.StartsWith("<P")))
                            {
                                sHtml = sHtml.Replace(sSubString, "&nbsp;");
                                iIndex -= (sSubString.Length - "&nbsp;".Length);
                            }
                            else if (sSubString.StartsWith("</p") | (sSubString.StartsWith("</P")))
                            {
                                // A removed closing tag moves the position back by its full
                                // length. "</p>" at 10 gives 6, then 7 after the step, so the
                                // search restarts before the text that now sits at 10.
                                sHtml = sHtml.Replace(sSubString, string.Empty);
                                iIndex -= (sSubString.Length);
                            }
                            else if (sSubString.StartsWith("<hr"))
                            {
                                sHtml = sHtml.Replace(sSubString, "&nbsp;");
                                iIndex -= (sSubString.Length - "&nbsp;".Length);
                            }
                            else if (sSubString.StartsWith("<tr"))
                            {
                                sHtml = sHtml.Replace(sSubString, "&nbsp;");
                                iIndex -= (sSubString.Length - "&nbsp;".Length);
                            }
                            else if (sSubString.StartsWith("</tr"))
                            {
                                sHtml = sHtml.Replace(sSubString, string.Empty);
                                iIndex -= (sSubString.Length);
                            }
                            else if (sSubString.StartsWith("<table"))
                            {
                                sHtml = sHtml.Replace(sSubString, string.Empty);
                                iIndex -= (sSubString.Length);
                            }
                            else if (sSubString.StartsWith("</table"))
                            {
                                sHtml = sHtml.Replace(sSubString, string.Empty);
                                iIndex -= (sSubString.Length);
                            }


                            // Removing a tag near the start can push the position below zero:
                            // "<table>" at 0 gives -7. It is clamped to -1, so the step below
                            // comes back to 0 and a tag that moved there is read next.
                            if ((iIndex < -1))
                            {
                                iIndex = -1;
                            }
                        }
                        // Steps past the current "<" so the same tag is not found again; tags that
                        // match no branch, such as "<b>", are left in place and skipped.
                        iIndex += 1;
                    }
                }
                return sHtml;
            }
            catch (Exception exception)
            {
                logger.Error(exception);
                return sHtml;
            }
        }
    }
}
