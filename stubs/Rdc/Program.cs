// Stand-in for the display's local control agent ("rdc", a device service the player calls on
// http://127.0.0.1:37001/rdc). Written from its callers (002 Samsung/RdcManager.cs, 009
// BildschirmzeitenManager.cs): "cmd=getd&id=X" answers the values held under X as
// <RDC><SID><param_count>N</param_count><param1>..</param1>..</SID></RDC>; model (id 0x8a) and
// serial (id 0x0B) are sent as decimal code points, one character per param. "cmd=set&id=X&param1=.."
// stores the params under X (a later getd returns them) and answers them the same way.
// Usage: mono rdc.exe <prefix, e.g. http://127.0.0.1:37001/rdc/> <model> <serial>
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security;
using System.Text;

namespace Rdc
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.Error.WriteLine("usage: rdc.exe <prefix-url> <model> <serial>");
                Environment.Exit(2);
            }
            var values = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase)
            {
                ["0x8a"] = CodePoints(args[1]),
                ["0x0B"] = CodePoints(args[2]),
            };
            var listener = new HttpListener();
            listener.Prefixes.Add(args[0].EndsWith("/") ? args[0] : args[0] + "/");
            listener.Start();
            Console.WriteLine("rdc listening on {0}", args[0]);
            while (true)
            {
                var context = listener.GetContext();
                var query = context.Request.QueryString;
                var id = query["id"] ?? string.Empty;
                string[] parameters;
                if (query["cmd"] == "set")
                {
                    var list = new List<string>();
                    for (var i = 1; query["param" + i] != null; i++) list.Add(query["param" + i]);
                    lock (values) values[id] = list.ToArray();
                }
                else if (query["cmd"] != "getd")
                {
                    Answer(context, 400, "<RDC><error>unknown cmd</error></RDC>");
                    continue;
                }
                lock (values) values.TryGetValue(id, out parameters);
                if (parameters == null)
                {
                    Answer(context, 404, "<RDC><error>unknown id</error></RDC>");
                    continue;
                }
                var xml = new StringBuilder("<RDC><SID><param_count>" + parameters.Length + "</param_count>");
                for (var i = 0; i < parameters.Length; i++)
                    xml.AppendFormat("<param{0}>{1}</param{0}>", i + 1, SecurityElement.Escape(parameters[i]));
                Answer(context, 200, xml.Append("</SID></RDC>").ToString());
            }
        }

        private static string[] CodePoints(string text)
        {
            return text.Select(c => ((int)c).ToString()).ToArray();
        }

        private static void Answer(HttpListenerContext context, int status, string xml)
        {
            var body = Encoding.UTF8.GetBytes(xml);
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/xml";
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }
}
