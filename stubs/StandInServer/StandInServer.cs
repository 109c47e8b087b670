// Stand-in for the maker's two remote services (the update server and the material server), which
// can't be had here. It listens on 127.0.0.1 only and answers the two actions the libraries post:
// applist (the releases in releases.json, newest first) and fauto (a material from materials.json).
// Callers keep the real addresses and reach it through the HTTP proxy setting
// (http_proxy=http://127.0.0.1:PORT, or WebRequest.DefaultWebProxy).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StandInServer
{
    public class StandInServer
    {
        private readonly TcpListener listener;
        private readonly string dataDir;

        public int Port { get; private set; }

        /// <summary>
        /// Starts listening on 127.0.0.1:port (0 picks a free port) and serves each request on a pool thread.
        /// </summary>
        public static StandInServer Start(int port)
        {
            StandInServer server = new StandInServer(port);
            new Thread(server.Loop) { IsBackground = true }.Start();
            return server;
        }

        private StandInServer(int port)
        {
            dataDir = AppDomain.CurrentDomain.BaseDirectory;
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        public void Stop()
        {
            listener.Stop();
        }

        public static void Main(string[] args)
        {
            StandInServer server = Start(int.Parse(args[0]));
            Console.WriteLine("stand-in server listening on 127.0.0.1:" + server.Port);
            Thread.Sleep(Timeout.Infinite);
        }

        private void Loop()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    ThreadPool.QueueUserWorkItem(_ => Serve(client));
                }
            }
            catch (SocketException)
            {
                // Stopped.
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                string head = ReadHead(stream);
                string[] lines = head.Split(new[] { "\r\n" }, StringSplitOptions.None);
                string url = lines[0].Split(' ')[1];
                Dictionary<string, string> headers = lines.Skip(1).Where(l => l.Contains(":"))
                    .ToDictionary(l => l.Substring(0, l.IndexOf(':')).Trim().ToLowerInvariant(), l => l.Substring(l.IndexOf(':') + 1).Trim());
                if (headers.ContainsKey("expect"))
                {
                    Write(stream, "HTTP/1.1 100 Continue\r\n\r\n");
                }
                int length = headers.ContainsKey("content-length") ? int.Parse(headers["content-length"]) : 0;
                byte[] body = new byte[length];
                for (int read = 0; read < length;)
                {
                    int n = stream.Read(body, read, length - read);
                    if (n == 0) break;
                    read += n;
                }
                Dictionary<string, string> form = Parse(url.Contains("?") ? url.Substring(url.IndexOf('?') + 1) : "");
                foreach (KeyValuePair<string, string> pair in Parse(Encoding.UTF8.GetString(body)))
                {
                    form[pair.Key] = pair.Value;
                }
                byte[] reply = Encoding.UTF8.GetBytes(Answer(form));
                Write(stream, "HTTP/1.1 200 OK\r\nContent-Type: application/json; charset=utf-8\r\nContent-Length: " + reply.Length + "\r\nConnection: close\r\n\r\n");
                stream.Write(reply, 0, reply.Length);
            }
        }

        private string Answer(Dictionary<string, string> form)
        {
            string action = Value(form, "action");
            if (action == "applist")
            {
                if (Value(form, "mtoken") == "")
                {
                    return Error(2, "缺少令牌。");
                }
                return File.ReadAllText(Path.Combine(dataDir, "releases.json"), Encoding.UTF8);
            }
            if (action == "fauto")
            {
                if (Value(form, "client_id") == "")
                {
                    return Error(2, "缺少客户端标识。");
                }
                JArray materials = JArray.Parse(File.ReadAllText(Path.Combine(dataDir, "materials.json"), Encoding.UTF8));
                JToken material = materials.FirstOrDefault(m => (string)m["guid"] == Value(form, "guid"));
                if (material == null)
                {
                    return Error(3, "没有该素材。");
                }
                return new JObject { ["msg"] = 0, ["merror"] = "", ["data"] = material }.ToString(Formatting.None);
            }
            return Error(1, "未知操作。");
        }

        private static string Error(int msg, string merror)
        {
            return new JObject { ["msg"] = msg, ["merror"] = merror }.ToString(Formatting.None);
        }

        private static string Value(Dictionary<string, string> form, string key)
        {
            string value;
            return form.TryGetValue(key, out value) ? value : "";
        }

        private static Dictionary<string, string> Parse(string query)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            foreach (string part in query.Split('&').Where(p => p != ""))
            {
                int eq = part.IndexOf('=');
                string key = eq < 0 ? part : part.Substring(0, eq);
                string value = eq < 0 ? "" : part.Substring(eq + 1);
                result[Uri.UnescapeDataString(key.Replace('+', ' '))] = Uri.UnescapeDataString(value.Replace('+', ' '));
            }
            return result;
        }

        private static string ReadHead(NetworkStream stream)
        {
            List<byte> bytes = new List<byte>();
            while (bytes.Count < 4 || !(bytes[bytes.Count - 4] == '\r' && bytes[bytes.Count - 3] == '\n' && bytes[bytes.Count - 2] == '\r' && bytes[bytes.Count - 1] == '\n'))
            {
                int b = stream.ReadByte();
                if (b < 0) break;
                bytes.Add((byte)b);
            }
            return Encoding.ASCII.GetString(bytes.ToArray());
        }

        private static void Write(NetworkStream stream, string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
