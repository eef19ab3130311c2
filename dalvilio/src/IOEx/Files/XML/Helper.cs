using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace dalvilio.IOEx.Files.XML
{
    /// <summary>
    /// xml helper class
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// Check exists
        /// </summary>
        /// <param name="pXelement"></param>
        /// <param name="pStrElement"></param>
        /// <returns></returns>
        public static bool ItemExists(this XElement pXelement, string pStrElement)
        {
            // Any exception from the lookup counts as "not found", so this method never throws.
            try
            {
                // GetItem searches all descendants, not only direct children, so a nested element
                // with this name also counts.
                if (pXelement.GetItem(pStrElement) != null)
                {
                    return true;
                }
                return false;
            }
            catch (Exception){ return false; }
        }

        /// <summary>
        /// Gets a XML-Element by Elementname
        /// </summary>
        /// <param name="pxelement"></param>
        /// <param name="pstrElement"></param>
        /// <returns></returns>
        public static XElement GetItem(this XElement pXElement, string pStrElement)
        {
            try
            {
                // Returns the first match in document order, or null when nothing matches; the
                // element itself is not searched. Name comparison is against the local name with
                // no namespace, so namespaced elements are not matched by a plain string.
                return pXElement.Descendants().FirstOrDefault(element => element.Name == pStrElement);
            }
            catch (Exception){ return null; }
        }

        /// <summary>
        /// Returns a list of elements by elementname 
        /// </summary>
        /// <param name="pXelement"></param>
        /// <param name="pStrElement"></param>
        /// <returns></returns>
        public static IEnumerable<XElement> GetItemList(this XElement pXElement, string pStrElement)
        {
            try
            {
                // The query is lazy, so it runs when the caller enumerates it; an exception raised
                // then is not caught here.
                return pXElement.Descendants().Where(x => x.Name == pStrElement);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Get the value from attribute with type int
        /// </summary>
        /// <param name="pXElement"></param>
        /// <param name="pStrAttribute"></param>
        /// <param name="pStrToReplace"></param>
        /// <param name="pStrReplace"></param>
        /// <returns></returns>
        public static int GetItemValueInt(this XElement pXElement, string pStrAttribute, string pStrToReplace, string pStrReplace)
        {
            int out_number = 0;
            // Missing attributes and non-numeric text both give 0, so 0 cannot be told apart from
            // a real zero value.
            if (int.TryParse(GetItemValue(pXElement, pStrAttribute, pStrToReplace, pStrReplace), out out_number))
            {
                return out_number;
            }
            else
            {
                return 0;
            }

        }

        /// <summary>
        /// Get the value from attribute with type int
        /// </summary>
        /// <param name="pXElement"></param>
        /// <param name="pStrAttribute"></param>
        /// <returns></returns>
        public static int GetItemValueInt(this XElement pXElement, string pStrAttribute)
        {
            try
            {
                // Passing empty strings for the replace pair means no replacement is done.
                return GetItemValueInt(pXElement, pStrAttribute, "", "");
            }
            catch (Exception){ return 0; }
        }

        /// <summary>
        /// Get attribute value
        /// </summary>
        /// <param name="pXElement"></param>
        /// <param name="pStrAttribute"></param>
        /// <param name="pStrToReplace"></param>
        /// <param name="pStrReplace"></param>
        /// <returns></returns>
        public static string GetItemValue(this XElement pXElement,XNamespace pnamespace, string pStrAttribute, string pStrToReplace, string pStrReplace)
        {
            try
            {
                // The namespace and attribute name are joined into an XName, so a
                // namespace-qualified attribute is only found through this overload.
                XAttribute xattr = pXElement.Attribute(pnamespace+ pStrAttribute);
                if (xattr != null)
                {
                    string xval = xattr.Value;
                    // An empty search string skips the replace step, because String.Replace throws
                    // on an empty old value.
                    if (pStrToReplace != string.Empty)
                    {
                        xval = xval.Replace(pStrToReplace, pStrReplace);
                    }
                    return xval;
                }
                else
                {
                    // A missing attribute gives an empty string, never null, so callers can test
                    // Length without a null check.
                    return string.Empty;
                }
            }
            catch (Exception) { return string.Empty; }
        }

        /// <summary>
        /// Get the value from attribute with namespace
        /// </summary>
        /// <param name="pXElement"></param>
        /// <param name="pnamespace"></param>
        /// <param name="pStrAttribute"></param>
        /// <returns></returns>
        public static string GetItemValue(this XElement pXElement, XNamespace pnamespace, string pStrAttribute)
        {
            try
            {
                return GetItemValue(pXElement, pnamespace, pStrAttribute, "", "");
            }
            catch (Exception) { return string.Empty; }
        }

        /// <summary>
        /// Return a value from the attribute
        /// </summary>
        /// <param name="pXElement"></param>
        /// <param name="pStrAttribute"></param>
        /// <param name="pStrToReplace"></param>
        /// <param name="pStrReplace"></param>
        /// <returns></returns>
        public static string GetItemValue(this XElement pXElement, string pStrAttribute, string pStrToReplace, string pStrReplace)
        {
            try
            {
                // This overload looks up the attribute with no namespace.
                XAttribute xattr = pXElement.Attribute(pStrAttribute);
                if (xattr != null)
                {
                    string xval = xattr.Value;
                    if (pStrToReplace != string.Empty)
                    {
                        xval = xval.Replace(pStrToReplace, pStrReplace);
                    }
                    return xval;
                }
                else
                {
                    return string.Empty;
                }
            }
            catch (Exception) { return string.Empty; }
        }

        /// <summary>
        /// Gets a DateTime value from the attribute
        /// </summary>
        /// <param name="pXElement"></param>
        /// <param name="pStrAttribute"></param>
        /// <returns></returns>
        public static DateTime GetItemValueDateTime(this XElement pXElement, string pStrAttribute)
        {
            return GetItemValueDateTime(pXElement, pStrAttribute, "", "");
        }

        /// <summary>
        /// Gets a DateTime value from the attribute
        /// </summary>
        /// <param name="pXElement"></param>
        /// <param name="pStrAttribute"></param>
        /// <param name="pStrToReplace"></param>
        /// <param name="pStrReplace"></param>
        /// <returns></returns>
        public static DateTime GetItemValueDateTime(this XElement pXElement, string pStrAttribute, string pStrToReplace, string pStrReplace)
        {
            try
            {
                DateTime outDate = DateTime.MinValue;
                // TryParse uses the current thread culture, so the same text can parse differently
                // on other machines. Failure gives DateTime.MinValue.
                if (DateTime.TryParse(GetItemValue(pXElement, pStrAttribute, pStrToReplace, pStrReplace), out outDate))
                {
                    return outDate;
                }
                else
                {
                    return DateTime.MinValue;
                }
            }
            catch (Exception)
            {
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Return a value from the attribute
        /// </summary>
        /// <param name="pXElement"></param>
        /// <param name="pStrAttribute"></param>
        /// <returns></returns>
        public static string GetItemValue(this XElement pXElement, string pStrAttribute)
        {
            try
            {
                return GetItemValue(pXElement, pStrAttribute, "", "");
            }
            catch (Exception) { return string.Empty; }
        }

        /// <summary>
        /// Writes a flag as "1" or "0", matching the "1" that GetItemValueBool reads back as true.
        /// </summary>
        public static string GetBoolValue(this bool val)
        {
            try
            {
                if (val)
                {
                    return "1";
                }
                else
                {
                    return "0";
                }
            }
            catch (Exception) { return "0"; }
        }

        /// <summary>
        /// Gets a value from attribute with type bool
        /// </summary>
        /// <param name="pXElement"></param>
        /// <param name="pStrAttribute"></param>
        /// <returns></returns>
        public static bool GetItemValueBool(this XElement pXElement, string pStrAttribute)
        {
            return GetItemValueBool(pXElement, pStrAttribute, "", "");
        }

        /// <summary>
        /// Gets a value from attribute with type bool
        /// </summary>
        /// <param name="pXElement"></param>
        /// <param name="pStrAttribute"></param>
        /// <param name="pStrToReplace"></param>
        /// <param name="pStrReplace"></param>
        /// <returns></returns>
        public static bool GetItemValueBool(this XElement pXElement, string pStrAttribute, string pStrToReplace, string pStrReplace)
        {
            try
            {
                string value = GetItemValue(pXElement, pStrAttribute, pStrToReplace, pStrReplace);
                // Only "1" and the lowercase "true" give true. "True", "yes" and missing values
                // all give false.
                if (value == "1" || value == "true")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception) { return false; }
        }

        /// <summary>
        /// A missing or empty attribute gives defaultval, 1.0 unless the caller passes another
        /// value. Text that does not parse gives 0.0 instead, so the two failure cases return
        /// different values.
        /// </summary>
        public static double GetItemValueDouble(this XElement pXElement, string pStrAttribute, double defaultval = 1.0)
        {
            try
            {
                string value = GetItemValue(pXElement, pStrAttribute);
                if (value.Length > 0)
                {
                    // The German culture reads the comma as the decimal separator and the dot as
                    // the group separator. For example, "1.234,5" gives 1234.5, and "2.5" gives
                    // 25.
                    return double.Parse(value, new System.Globalization.CultureInfo("de-DE"));
                }
                return defaultval;
            }
            catch (Exception) { return 0.0; }
        }
    }
}
