using Newtonsoft.Json;
using NLog;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace dalvilio.IOEx.Serializing
{
    /// <summary>
    /// Three text forms: SerObject is self-describing XML (NetDataContractSerializer, it names the
    /// type and honours [DataContract]/[DataMember] and [Serializable]), used for the .class files
    /// and the service's Update payload; Serialize/Deserialize is plain XmlSerializer; Json is
    /// Newtonsoft.Json. The XmlSerializer and Json readers return null (default) on failure.
    /// </summary>
    public static class Serializing
    {
        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();

        #region SerObject
        public static string SerializeSerObject(object pobj)
        {
            // NetDataContractSerializer writes the CLR type and assembly names into the XML, so a
            // reader needs the same types loaded to read it back.
            var serializer = new NetDataContractSerializer();
            var sb = new StringBuilder();
            // The writer is disposed before sb.ToString(), so everything it buffered is in sb by
            // then.
            using (var writer = XmlWriter.Create(sb, new XmlWriterSettings { Indent = true }))
            {
                serializer.WriteObject(writer, pobj);
            }
            return sb.ToString();
        }

        public static object DeserializeSerObject(string sxml)
        {
            var serializer = new NetDataContractSerializer();
            using (var reader = XmlReader.Create(new StringReader(sxml)))
            {
                // The type built is the one named in the XML, not one chosen by the caller;
                // failures are not caught here.
                return serializer.ReadObject(reader);
            }
        }

        /// <summary>
        /// The XML names its own type; ptype only checks it, a mismatch gives null.
        /// </summary>
        public static object DeserializeSerObject(string sxml, Type ptype)
        {
            object result = DeserializeSerObject(sxml);
            // A null result or a null ptype passes through unchecked.
            if (result != null && ptype != null && !ptype.IsInstanceOfType(result))
            {
                ClassLogger.Warn("Typ {0} erwartet, {1} gelesen", ptype, result.GetType());
                return null;
            }
            return result;
        }
        #endregion

        #region XmlSerializer
        public static string Serialize(object pobj)
        {
            // Uses the runtime type of pobj, so a null pobj throws; a reader must pass that same
            // type. Unlike Deserialize, errors are not caught.
            var serializer = new XmlSerializer(pobj.GetType());
            using (var writer = new StringWriter())
            {
                serializer.Serialize(writer, pobj);
                return writer.ToString();
            }
        }

        public static object Deserialize(string sxml, Type ptype)
        {
            try
            {
                // A null or unsuitable ptype also throws here and ends in the catch as null.
                var serializer = new XmlSerializer(ptype);
                using (var reader = new StringReader(sxml))
                {
                    return serializer.Deserialize(reader);
                }
            }
            catch (Exception ex)
            {
                ClassLogger.Warn(ex, "XML ist kein {0}", ptype);
                return null;
            }
        }

        public static T Deserialize<T>(string sxml)
        {
            object result = Deserialize(sxml, typeof(T));
            // For a value type a failed read gives default(T), e.g. 0 for int, which cannot be
            // told apart from a stored 0.
            return result == null ? default(T) : (T)result;
        }
        #endregion

        #region Json
        public static string SerializeJson(object pobj)
        {
            // Errors propagate here; only the reader turns them into null.
            return JsonConvert.SerializeObject(pobj, Newtonsoft.Json.Formatting.Indented);
        }

        public static object DeSerializeJson(string sjson, Type ptype)
        {
            try
            {
                return JsonConvert.DeserializeObject(sjson, ptype);
            }
            catch (Exception ex)
            {
                ClassLogger.Warn(ex, "Json ist kein {0}", ptype);
                return null;
            }
        }
        #endregion
    }
}
