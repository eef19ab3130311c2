// Stand-in for the remote player service (the server that commands the players), written from its callers:
// 003 Connector.cs and playerservice/DataServiceSoap*.cs (SOAP 1.1, SOAPAction "http://tempuri.org/<Op>", unwrapped
// bodies named after the operation), 002 DataManager.cs (the UpdateResponse fields it reads) and the log/screenshot
// uploads it asks for. It answers PlayerStart, Update, SendEvents and Test on an HttpListener at the given URL.
// Update: the request and the UpdateResponse travel as the suite's own Serializing.SerializeSerObject(...).ToByte();
// the response lists every file under the content folder (URL on this server, FilePath "#contentroot#\<subfolder>\"
// in the Windows form the service sends, name, MD5 as lowercase hex like 010 Hashkey) and the playlists found in
// <content>/playlists (*.json, *.xml). Its BildschirmVersionsnummer is a number made from those hashes, so Update is
// true when the player's version differs (content changed) or the player forces it. GET /files/<path> serves the
// content files with Content-Length; any other POST (log and screenshot uploads) is stored under the uploads folder
// (default <content>_uploads), SendEvents' events in its events.log.
// Usage: mono PlayerService.exe <service-url, e.g. http://127.0.0.1:8731/DataService.asmx> <content-folder>
//        [--interval SECONDS] [--mandant GUID] [--mandantname NAME] [--name SCREENNAME] [--uploads FOLDER]
//        [--sendlogs] [--screenshot]
using System;
using System.Threading;

namespace PlayerService
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: PlayerService.exe <service-url> <content-folder> [--interval SECONDS] [--mandant GUID] " +
                                        "[--mandantname NAME] [--name SCREENNAME] [--uploads FOLDER] [--sendlogs] [--screenshot]");
                Environment.Exit(2);
            }
            var server = new Server(args[0], args[1]);
            for (int i = 2; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--interval": server.UpdateIntervall = long.Parse(args[++i]); break;
                    case "--mandant": server.MandantId = Guid.Parse(args[++i]); break;
                    case "--mandantname": server.MandantName = args[++i]; break;
                    case "--name": server.BildschirmName = args[++i]; break;
                    case "--uploads": server.UploadFolder = args[++i]; break;
                    case "--sendlogs": server.SendLogFiles = true; break;
                    case "--screenshot": server.SendScreenshot = true; break;
                    default:
                        Console.Error.WriteLine("unknown option {0}", args[i]);
                        Environment.Exit(2);
                        break;
                }
            }
            server.Start();
            Console.WriteLine("PlayerService listening on {0}, content {1}, uploads {2}", server.ServiceUrl, server.ContentFolder, server.UploadFolder);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
