/*
 * Queries a device over HTTP at the configured RdcUrl and reports what it returns through two
 * events. ReadSerialCode and ReadModelCode hand the work to ThreadManager. Each fetches an XML
 * response with CreateXmlHttpRequest, decodes it with the matching Parse method, and raises
 * SerialReceived or ModelReceived with the resulting string, which is empty when the request
 * fails. The constructor turns on unsafe header parsing through reflection before any request is
 * made.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using dalvilio.Extensions;
using dalvilio.Settings.Configuration;
using NLog;

namespace dalvilio.Player.Datamanagement.Samsung
{
    public class RdcManager
    {
        private static Logger ClassLogger = LogManager.GetCurrentClassLogger();
        #region public

        public event SerialReceivedhandler SerialReceived;  // event
        public delegate void SerialReceivedhandler(object sender, SerialReceivedArgs args);
        /// <summary>
        /// Copies the delegate before the null check, so a listener that unsubscribes in between
        /// cannot cause a call on null. Exceptions thrown by listeners are logged as warnings and
        /// not passed back to the caller.
        /// </summary>
        public void RaiseSerialReceived(SerialReceivedArgs args)
        {
            try
            {
                SerialReceivedhandler handler = this.SerialReceived; // Eventhandler aus der Klasse holen

                if (handler != null)
                {
                    handler.Invoke(this, args);  // an den Listener-Client uebergeben
                }
            }
            catch (Exception ex)
            {
                ClassLogger.Warn(ex);
            }
        }

        public event ModelReceivedhandler ModelReceived;  // event
        public delegate void ModelReceivedhandler(object sender, ModelReceivedArgs args);
        /// <summary>
        /// Same pattern as RaiseSerialReceived: a copied delegate, and listener exceptions logged
        /// rather than thrown.
        /// </summary>
        public void RaiseModelReceived(ModelReceivedArgs args)
        {
            try
            {
                ModelReceivedhandler handler = this.ModelReceived; // Eventhandler aus der Klasse holen

                if (handler != null)
                {
                    handler.Invoke(this, args);  // an den Listener-Client uebergeben
                }
            }
            catch (Exception ex)
            {
                ClassLogger.Warn(ex);
            }
        }
        #endregion
        /// <summary>
        /// Runs the reflection switch on each construction. A repeated call only sets the same flag
        /// again.
        /// </summary>
        public RdcManager()
        {
            SetAllowUnsafeHeaderParsing20();
        }
        public class SerialReceivedArgs :EventArgs
        {
            public string SerialData = string.Empty;
        }
        public class ModelReceivedArgs : EventArgs
        {
            public string ModelData = string.Empty;
        }

        public void ReadSerialCode()
        {
            ThreadManager.Execute(() =>
            {
                // The query string is appended to RdcUrl as it is, so RdcUrl must not carry a
                // query string of its own.
                var serial = CreateXmlHttpRequest(new Uri(PlayerConfig.Settings.PlayerSettings.RdcUrl + "?cmd=getd&id=0x0B"));
                RaiseSerialReceived(new SerialReceivedArgs { SerialData = ParseSerialData(serial) });
            });
        }

        public void ReadModelCode()
        {
            ThreadManager.Execute(() =>
            {
                string model = CreateXmlHttpRequest(new Uri(PlayerConfig.Settings.PlayerSettings.RdcUrl + "?cmd=getd&id=0x8a"));
                RaiseModelReceived(new ModelReceivedArgs { ModelData = ParseModelData(model) });
            });
        }

        /// <summary>
        /// Flattens all descendants of every SID child of the root into one list. param_count gives
        /// how many characters follow, and each paramN is parsed to a number that becomes one
        /// character through ConvertFromUtf32. For example, param_count 2 with param1 and param2
        /// parsing to 72 and 73 gives "HI". Empty input returns empty. Null input, a parse error or
        /// a missing element is logged, and whatever characters were built so far are returned.
        /// </summary>
        public string ParseSerialData(string xmldata)
        {
            var serial = string.Empty;
            try
            {
                if (xmldata.Length == 0)
                {
                    return string.Empty;
                }

                var xml = XElement.Parse(xmldata).Elements("SID")
                          .SelectMany(sid => sid.Descendants()).ToList();
                var paramCount = xml.Where(param => param.Name == "param_count").Select(param => param.Value.ToInt()).First();
                for (var i = 1; i <= paramCount; i++)
                {
                    var decData = xml.Where(x => x.Name == $"param{i}").Select(x => x.Value.ToInt()).ToList();
                    serial += char.ConvertFromUtf32(decData.First());
                }
            }
            catch (Exception ex)
            {
                ClassLogger.Warn(ex);
            }
            return serial;
        }

        /// <summary>
        /// Same decoding as ParseSerialData, applied to the model response.
        /// </summary>
        public string ParseModelData(string xmldata)
        {
            var model = string.Empty;
            try
            {
                if (xmldata.Length == 0)
                {
                    return string.Empty;
                }

                var xml = XElement.Parse(xmldata).Elements("SID")
                          .SelectMany(sid => sid.Descendants()).ToList();
                var paramCount = xml.Where(param => param.Name == "param_count").Select(param => param.Value.ToInt()).First();
                for (var i = 1; i <= paramCount; i++)
                {
                    var decData = xml.Where(x => x.Name == $"param{i}").Select(x => x.Value.ToInt()).ToList();
                    model += char.ConvertFromUtf32(decData.First());
                }
            }
            catch (Exception ex)
            {
                ClassLogger.Warn(ex);
            }
            return model;
        }

       

        /// <summary>
        /// Sends a plain GET with no proxy, no redirects and no keep-alive, loads the body as XML
        /// and returns it serialized again as a string. Setting XmlResolver to null keeps the
        /// loader from fetching external DTDs or entities. A non-HTTP URI, a missing stream, a
        /// network error or malformed XML all give an empty string, and any exception is logged by
        /// its message.
        /// </summary>
        private string CreateXmlHttpRequest(Uri uri)
        {
            try
            {
                ClassLogger.Info("Create XML Request");
                var req = WebRequest.Create(uri) as HttpWebRequest;
                if (req != null)
                {
                    req.Proxy = null;
                    req.AllowAutoRedirect = false;
                    req.KeepAlive = false;
                    req.Method = "GET";
                    var xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    // The using declarations dispose the response and the stream when the method
                    // returns, after InnerXml has been read.
                    using var response = req.GetResponse();
                    using var responseStream = response.GetResponseStream();

                    if (responseStream != null)
                    {
                        xmlDoc.Load(responseStream);
                        return xmlDoc.InnerXml;
                    }
                }
                return string.Empty;
            }
            catch (Exception ex)
            {
                ClassLogger.Warn("Fehler bei CreateXMLHttpRequest: {0}", ex.Message);
                return string.Empty;
            }
        }
        /// <summary>
        /// The flag behind the useUnsafeHeaderParsing configuration setting makes HttpWebRequest
        /// accept responses whose headers it would otherwise reject, for every request in the
        /// process. Returns true only when each reflection step finds its target and the flag is
        /// set, and false when any of the internal type, the instance or the field is missing.
        /// </summary>
        public static bool SetAllowUnsafeHeaderParsing20()
        {
            //Get the assembly that contains the internal class
            Assembly aNetAssembly = Assembly.GetAssembly(typeof(System.Net.Configuration.SettingsSection));
            if (aNetAssembly != null)
            {
                //Use the assembly in order to get the internal type for the internal class
                var aSettingsType = aNetAssembly.GetType("System.Net.Configuration.SettingsSectionInternal");
                if (aSettingsType != null)
                {
                    //Use the internal static property to get an instance of the internal settings class.
                    //If the static instance isn't created allready the property will create it for us.
                    object anInstance = aSettingsType.InvokeMember("Section",
                    BindingFlags.Static | BindingFlags.GetProperty | BindingFlags.NonPublic, null, null, new object[] { });

                    if (anInstance != null)
                    {
                        //Locate the private bool field that tells the framework is unsafe header parsing should be allowed or not
                        FieldInfo aUseUnsafeHeaderParsing = aSettingsType.GetField("useUnsafeHeaderParsing", BindingFlags.NonPublic | BindingFlags.Instance);
                        if (aUseUnsafeHeaderParsing != null)
                        {
                            aUseUnsafeHeaderParsing.SetValue(anInstance, true);
                            return true;
                        }
                    }
                }
            }
            return false;
        }
    }
}
