// Stand-in for the remote player service: the HTTP/SOAP server itself (see Program.cs for what it answers and how).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using dalvilio.Extensions;
using dalvilio.Extern.PlayerService;
using dalvilio.IOEx.Serializing;
using Playlist = dalvilio.Extern.Playlist.Model.Playlist;

namespace PlayerService
{
    public class Server : IDisposable
    {
        private static readonly XNamespace Tns = "http://tempuri.org/";
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly char Sep = Path.DirectorySeparatorChar;

        private readonly string _baseUrl;
        private readonly Dictionary<string, Tuple<DateTime, long, string>> _hashes = new Dictionary<string, Tuple<DateTime, long, string>>();
        private readonly object _eventLog = new object();
        private HttpListener _listener;

        public string ServiceUrl { get; }
        public string ContentFolder { get; }
        public string PlaylistFolder => Path.Combine(ContentFolder, "playlists");
        public string UploadFolder { get; set; }
        public long UpdateIntervall { get; set; } = 60;
        public Guid MandantId { get; set; } = Guid.Empty;
        public string MandantName { get; set; } = "Mandant";
        public string BildschirmName { get; set; } = "Bildschirm";
        /// <summary>Asks the next Update for the log files / a screenshot (once).</summary>
        public bool SendLogFiles { get; set; }
        public bool SendScreenshot { get; set; }

        public Server(string serviceUrl, string contentFolder)
        {
            var uri = new Uri(serviceUrl);
            ServiceUrl = uri.AbsoluteUri;
            _baseUrl = uri.GetLeftPart(UriPartial.Authority) + "/";
            ContentFolder = Path.GetFullPath(contentFolder).TrimEnd(Sep);
            UploadFolder = ContentFolder + "_uploads";
        }

        public void Start()
        {
            Directory.CreateDirectory(ContentFolder);
            _listener = new HttpListener();
            _listener.Prefixes.Add(_baseUrl);
            _listener.Start();
            new Thread(Listen) { IsBackground = true, Name = "PlayerService" }.Start();
        }

        public void Dispose()
        {
            try
            {
                _listener?.Close();
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void Listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            try
            {
                if (request.HttpMethod == "GET" && request.Url.AbsolutePath.StartsWith("/files/"))
                {
                    ServeFile(request.Url.AbsolutePath.Substring("/files/".Length), response);
                }
                else if (request.HttpMethod == "POST" && request.Headers["SOAPAction"] != null)
                {
                    HandleSoap(request, response);
                }
                else if (request.HttpMethod == "POST")
                {
                    StoreUpload(request, response);
                }
                else
                {
                    response.StatusCode = 404;
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("{0} {1}: {2}", request.HttpMethod, request.Url, e);
                try
                {
                    response.StatusCode = 500;
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                response.Close();
            }
        }

        #region SOAP

        private void HandleSoap(HttpListenerRequest request, HttpListenerResponse response)
        {
            XElement body;
            try
            {
                var operation = XDocument.Load(request.InputStream).Root.Element(Soap + "Body").Elements().First();
                Console.WriteLine("SOAP {0}", operation.Name.LocalName);
                switch (operation.Name.LocalName)
                {
                    case "PlayerStart":
                        body = PlayerStart(operation);
                        break;
                    case "Update":
                        body = Update(operation);
                        break;
                    case "SendEvents":
                        body = SendEvents(operation);
                        break;
                    case "Test":
                        body = new XElement(Tns + "TestResponse", new XElement(Tns + "TestResult", "PlayerService " + DateTime.UtcNow.ToString("o")));
                        break;
                    default:
                        throw new NotSupportedException("Operation " + operation.Name.LocalName + " is not offered by this stand-in");
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("SOAP fault: {0}", e);
                response.StatusCode = 500;
                body = new XElement(Soap + "Fault", new XElement("faultcode", "s:Server"), new XElement("faultstring", e.Message));
            }
            var envelope = new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "s", Soap.NamespaceName), new XElement(Soap + "Body", body));
            var bytes = Encoding.UTF8.GetBytes(envelope.ToString(SaveOptions.DisableFormatting));
            response.ContentType = "text/xml; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        private XElement PlayerStart(XElement operation)
        {
            Console.WriteLine("PlayerStart kennung={0} forcekennung={1} name={2}", (string)operation.Element(Tns + "kennung"),
                (string)operation.Element(Tns + "forcekennung"), (string)operation.Element(Tns + "name"));
            return new XElement(Tns + "PlayerStartResponse");
        }

        private XElement SendEvents(XElement operation)
        {
            var ids = new List<Guid>();
            var events = operation.Element(Tns + "req")?.Elements(Tns + "PlayerEvent") ?? Enumerable.Empty<XElement>();
            Directory.CreateDirectory(UploadFolder);
            foreach (var playerEvent in events)
            {
                var id = Guid.Parse((string)playerEvent.Element(Tns + "EventId"));
                var line = string.Join(" ", playerEvent.Descendants().Where(x => !x.HasElements).Select(x => x.Name.LocalName + "=" + x.Value));
                lock (_eventLog)
                {
                    File.AppendAllText(Path.Combine(UploadFolder, "events.log"), line + Environment.NewLine);
                }
                ids.Add(id);
            }
            Console.WriteLine("SendEvents: {0} stored", ids.Count);
            return new XElement(Tns + "SendEventsResponse", new XElement(Tns + "SendEventsResult", ids.Select(x => new XElement(Tns + "guid", x))));
        }

        private XElement Update(XElement operation)
        {
            var payload = Convert.FromBase64String((string)operation.Element(Tns + "req") ?? string.Empty).ToByteString();
            var request = Serializing.DeserializeSerObject(payload, typeof(UpdateRequest)) as UpdateRequest;
            if (request == null)
            {
                throw new InvalidDataException("Update request could not be read");
            }
            var response = BuildUpdateResponse(request);
            Console.WriteLine("Update status={0} version={1} force={2} -> Update={3} version={4} files={5} playlists={6}",
                request.Status?.BildschirmStatusID, request.Status?.BilschirmVersionsnummer, request.ForceUpdate,
                response.Update, response.BildschirmVersionsnummer, response.Files.Count, response.Playlists.Count);
            var result = Convert.ToBase64String(Serializing.SerializeSerObject(response).ToByte());
            return new XElement(Tns + "UpdateResponse", new XElement(Tns + "UpdateResult", result));
        }

        #endregion

        #region Update content

        public UpdateResponse BuildUpdateResponse(UpdateRequest request)
        {
            var files = ContentFiles();
            var playlistFiles = Directory.Exists(PlaylistFolder)
                ? Directory.GetFiles(PlaylistFolder, "*.json").Concat(Directory.GetFiles(PlaylistFolder, "*.xml")).ToList()
                : new List<string>();
            var version = Version(files.Select(x => x.FilePath + x.FileName + ":" + x.FileHashKey)
                .Concat(playlistFiles.Select(x => Path.GetFileName(x) + ":" + Hash(x))));
            var response = new UpdateResponse
            {
                Update = request.ForceUpdate || request.Status == null || request.Status.BilschirmVersionsnummer != version,
                BildschirmVersionsnummer = version,
                BildschirmName = BildschirmName,
                MandantId = MandantId,
                MandantName = MandantName,
                UpdateIntervall = UpdateIntervall,
                ServerTimeUTC = DateTime.UtcNow
            };
            if (response.Update)
            {
                response.Files = files;
                response.Playlists = playlistFiles.Select(ReadPlaylist).Where(x => x != null).ToList();
            }
            if (SendLogFiles)
            {
                SendLogFiles = false;
                response.SendLogFiles = true;
                response.SendLogUrl = _baseUrl + "logs";
            }
            if (SendScreenshot)
            {
                SendScreenshot = false;
                response.SendScreenshot = true;
                response.ScreenshotUrl = _baseUrl + "screenshot";
            }
            return response;
        }

        /// <summary>
        /// Every file under the content folder except the playlists, to be placed below #contentroot#.
        /// </summary>
        private List<DataServiceGetUpdateFile> ContentFiles()
        {
            return Directory.GetFiles(ContentFolder, "*", SearchOption.AllDirectories)
                .Where(x => !x.StartsWith(PlaylistFolder + Sep))
                .OrderBy(x => x, StringComparer.Ordinal)
                .Select(x =>
                {
                    var relative = x.Substring(ContentFolder.Length + 1);
                    var folder = Path.GetDirectoryName(relative);
                    return new DataServiceGetUpdateFile
                    {
                        FileUrl = _baseUrl + "files/" + string.Join("/", relative.Split(Sep).Select(Uri.EscapeDataString)),
                        FilePath = "#contentroot#\\" + (string.IsNullOrEmpty(folder) ? string.Empty : folder.Replace(Sep, '\\') + "\\"),
                        FileName = Path.GetFileName(x),
                        FileHashKey = Hash(x)
                    };
                }).ToList();
        }

        private static Playlist ReadPlaylist(string path)
        {
            var text = File.ReadAllText(path);
            if (Path.GetExtension(path) == ".json")
            {
                return Serializing.DeSerializeJson(text, typeof(Playlist)) as Playlist;
            }
            var playlist = Serializing.Deserialize(text, typeof(Playlist)) as Playlist ?? XDocument.Parse(text).Root.ToPlaylist();
            // Named after its file, so the data manager saves "Default.xml" as "Default.json".
            if (playlist != null) playlist.DynamicName = Path.GetFileName(path);
            return playlist;
        }

        /// <summary>
        /// MD5 as 010 Hashkey gives it, kept while the file's time and length stay the same.
        /// </summary>
        private string Hash(string path)
        {
            var info = new FileInfo(path);
            lock (_hashes)
            {
                Tuple<DateTime, long, string> known;
                if (!_hashes.TryGetValue(path, out known) || known.Item1 != info.LastWriteTimeUtc || known.Item2 != info.Length)
                {
                    known = Tuple.Create(info.LastWriteTimeUtc, info.Length, dalvilio.IOEx.Files.Hashkey.CalculateMD5(path));
                    _hashes[path] = known;
                }
                return known.Item3;
            }
        }

        private static int Version(IEnumerable<string> entries)
        {
            using (var md5 = MD5.Create())
            {
                var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(string.Join("\n", entries)));
                return BitConverter.ToInt32(hash, 0) & int.MaxValue;
            }
        }

        #endregion

        #region Files and uploads

        private void ServeFile(string relative, HttpListenerResponse response)
        {
            var path = Path.GetFullPath(Path.Combine(ContentFolder, Uri.UnescapeDataString(relative).Replace('/', Sep)));
            if (!path.StartsWith(ContentFolder + Sep) || !File.Exists(path))
            {
                response.StatusCode = 404;
                return;
            }
            using (var file = File.OpenRead(path))
            {
                response.ContentType = "application/octet-stream";
                response.ContentLength64 = file.Length;
                file.CopyTo(response.OutputStream);
            }
        }

        /// <summary>
        /// Stores a POSTed body under UploadFolder/&lt;url path&gt;/&lt;kennung&gt;/ with the query's name (002 LogUpload,
        /// ScreenCapture).
        /// </summary>
        private void StoreUpload(HttpListenerRequest request, HttpListenerResponse response)
        {
            byte[] body;
            using (var memory = new MemoryStream())
            {
                request.InputStream.CopyTo(memory);
                body = memory.ToArray();
            }
            var folder = Path.Combine(UploadFolder, Clean(request.Url.AbsolutePath.Trim('/').Replace('/', '_')), Clean(request.QueryString["kennung"] ?? string.Empty));
            Directory.CreateDirectory(folder);
            var name = request.QueryString["name"] ?? "upload.bin";
            var target = Path.Combine(folder, DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + "_" + Clean(Path.GetFileName(name.Replace('\\', '/'))));
            File.WriteAllBytes(target, body);
            Console.WriteLine("Upload stored: {0}", target);
            var answer = Encoding.UTF8.GetBytes("OK");
            response.ContentLength64 = answer.Length;
            response.OutputStream.Write(answer, 0, answer.Length);
        }

        private static string Clean(string name)
        {
            return new string(name.Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c).ToArray());
        }

        #endregion
    }
}
