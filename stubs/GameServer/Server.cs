// Stand-in for the game's server: a plain HTTP/1.1 listener on 127.0.0.1 that the game reaches as
// its HTTP proxy; api.php?t=<command> goes to the command handlers, any other path is a file of the
// data set (data/<host>/<path>), a blank PNG for a missing image, or 404.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace GameServer
{
	public class Server
	{
		readonly string dataDir;
		readonly Handlers handlers;
		TcpListener listener;

		public int Port { get; private set; }
		// Gets one line per request when set (the command line sets it to the console).
		public Action<string> Log { get; set; }
		public World World { get { return handlers.World; } }

		public Server(string dataDir = null)
		{
			this.dataDir = dataDir ?? Path.Combine(AppContext.BaseDirectory, "data");
			handlers = new Handlers(new World(Path.Combine(this.dataDir, "tables")));
		}

		// Listens on 127.0.0.1 (port 0 picks a free one) and returns the port.
		public int Start(int port = 0)
		{
			listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			Task.Run(AcceptLoop);
			return Port;
		}

		public void Stop()
		{
			if (listener != null) listener.Stop();
			listener = null;
		}

		public static void Main(string[] args)
		{
			int port = 0;
			string p = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
			if (!string.IsNullOrEmpty(p)) port = int.Parse(p);
			var server = new Server(args.Length > 1 ? args[1] : null) { Log = Console.WriteLine };
			Console.WriteLine("GameServer listening on 127.0.0.1:" + server.Start(port));
			Console.WriteLine("use it as the game's proxy: http_proxy=http://127.0.0.1:" + server.Port);
			var done = new ManualResetEvent(false);
			Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
			done.WaitOne();
			server.Stop();
		}

		async Task AcceptLoop()
		{
			while (listener != null)
			{
				TcpClient client;
				try { client = await listener.AcceptTcpClientAsync(); }
				catch (Exception) { return; }
				_ = Task.Run(() => Serve(client));
			}
		}

		void Serve(TcpClient client)
		{
			using (client)
			using (NetworkStream stream = client.GetStream())
			{
				try
				{
					var input = new BufferedStream(stream);
					var head = ReadHead(input);
					if (head == null) return;
					string[] line = head[0].Split(' ');
					var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
					for (int i = 1; i < head.Count; i++)
					{
						int c = head[i].IndexOf(':');
						if (c > 0) headers[head[i].Substring(0, c).Trim()] = head[i].Substring(c + 1).Trim();
					}
					string v;
					if (headers.TryGetValue("Expect", out v) && v.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
						Write(stream, Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n"));
					byte[] body = ReadBody(input, headers);

					string target = line.Length > 1 ? line[1] : "/";
					Uri uri = target.StartsWith("http://", StringComparison.OrdinalIgnoreCase) ? new Uri(target)
						: new Uri("http://" + (headers.TryGetValue("Host", out v) ? v : "localhost") + target);
					int code;
					string type;
					byte[] answer = Route(line[0], uri, headers, body, out code, out type);
					if (Log != null) Log(line[0] + " " + uri + " -> " + code);
					string status = code == 200 ? "OK" : code == 404 ? "Not Found" : "Error";
					string h = "HTTP/1.1 " + code + " " + status + "\r\nContent-Type: " + type + "\r\nContent-Length: " + answer.Length
						+ "\r\nConnection: close\r\n\r\n";
					Write(stream, Encoding.ASCII.GetBytes(h));
					Write(stream, answer);
				}
				catch (Exception e)
				{
					if (Log != null) Log("request failed: " + e.Message);
				}
			}
		}

		byte[] Route(string method, Uri uri, Dictionary<string, string> headers, byte[] body, out int code, out string type)
		{
			code = 200;
			type = "application/json";
			string path = Uri.UnescapeDataString(uri.AbsolutePath);
			if (path.EndsWith("/api.php"))
			{
				var form = Form.Parse(uri.Query.TrimStart('?'));
				string ct;
				headers.TryGetValue("Content-Type", out ct);
				foreach (var kv in Form.ParseBody(body, ct)) form[kv.Key] = kv.Value;
				return Encoding.UTF8.GetBytes(handlers.Handle(form));
			}
			// the crash reports' host takes anything; any host's root answers, so a connection check passes
			if (uri.Host.StartsWith("errors.") || path == "/") return Encoding.UTF8.GetBytes("{\"status\":\"ok\"}");
			string file = Path.GetFullPath(Path.Combine(dataDir, uri.Host, path.TrimStart('/')));
			string ext = Path.GetExtension(file).ToLowerInvariant();
			type = ext == ".png" || ext == ".jpg" || ext == ".jpeg" ? "image/png" : ext == ".xml" ? "text/xml" : ext == ".json" ? "application/json" : "text/plain";
			if (file.StartsWith(Path.GetFullPath(dataDir)) && File.Exists(file)) return File.ReadAllBytes(file);
			if (type == "image/png") return BlankPng;
			code = 404;
			type = "text/plain";
			return Encoding.ASCII.GetBytes("not found");
		}

		static List<string> ReadHead(Stream s)
		{
			var lines = new List<string>();
			string l;
			while ((l = ReadLine(s)) != null && l.Length > 0) lines.Add(l);
			return l == null || lines.Count == 0 ? null : lines;
		}

		static string ReadLine(Stream s)
		{
			var sb = new StringBuilder();
			int b;
			while ((b = s.ReadByte()) >= 0 && b != '\n') sb.Append((char)b);
			return b < 0 && sb.Length == 0 ? null : sb.ToString().TrimEnd('\r');
		}

		static byte[] ReadBody(Stream s, Dictionary<string, string> headers)
		{
			string v;
			var ms = new MemoryStream();
			if (headers.TryGetValue("Transfer-Encoding", out v) && v.IndexOf("chunked", StringComparison.OrdinalIgnoreCase) >= 0)
			{
				while (true)
				{
					string size = ReadLine(s);
					int n = string.IsNullOrWhiteSpace(size) ? 0 : Convert.ToInt32(size.Split(';')[0].Trim(), 16);
					if (n == 0) break;
					Copy(s, ms, n);
					s.ReadByte();
					s.ReadByte();
				}
			}
			else if (headers.TryGetValue("Content-Length", out v)) Copy(s, ms, int.Parse(v));
			return ms.ToArray();
		}

		static void Copy(Stream from, Stream to, int n)
		{
			var buf = new byte[8192];
			while (n > 0)
			{
				int r = from.Read(buf, 0, Math.Min(n, buf.Length));
				if (r <= 0) break;
				to.Write(buf, 0, r);
				n -= r;
			}
		}

		static void Write(Stream s, byte[] b)
		{
			s.Write(b, 0, b.Length);
			s.Flush();
		}

		// A 1x1 white PNG, built once: signature, IHDR, IDAT (zlib), IEND, each chunk with its CRC.
		static readonly byte[] BlankPng = MakePng();

		static byte[] MakePng()
		{
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			Chunk(png, "IHDR", new byte[] { 0, 0, 0, 1, 0, 0, 0, 1, 8, 6, 0, 0, 0 });
			var pixels = new MemoryStream();
			using (var z = new ZLibStream(pixels, CompressionLevel.Optimal, true)) z.Write(new byte[] { 0, 255, 255, 255, 255 }, 0, 5);
			Chunk(png, "IDAT", pixels.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void Chunk(Stream png, string name, byte[] data)
		{
			byte[] typed = new byte[4 + data.Length];
			Encoding.ASCII.GetBytes(name).CopyTo(typed, 0);
			data.CopyTo(typed, 4);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in typed)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			crc ^= 0xFFFFFFFF;
			WriteInt(png, (uint)data.Length);
			png.Write(typed, 0, typed.Length);
			WriteInt(png, crc);
		}

		static void WriteInt(Stream s, uint v)
		{
			s.Write(new byte[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }, 0, 4);
		}
	}

	// The request's fields: query string, urlencoded body (the client's bodies start with "&" and may
	// carry raw JSON) or multipart form data. A field sent twice keeps its last value.
	public static class Form
	{
		public static Dictionary<string, string> Parse(string s)
		{
			var form = new Dictionary<string, string>();
			foreach (string pair in s.Split('&'))
			{
				if (pair.Length == 0) continue;
				int e = pair.IndexOf('=');
				string k = e < 0 ? pair : pair.Substring(0, e);
				form[Decode(k)] = e < 0 ? "" : Decode(pair.Substring(e + 1));
			}
			return form;
		}

		public static Dictionary<string, string> ParseBody(byte[] body, string contentType)
		{
			string text = Encoding.UTF8.GetString(body);
			if (contentType == null || !contentType.StartsWith("multipart/form-data")) return Parse(text);
			var form = new Dictionary<string, string>();
			string boundary = "--" + contentType.Substring(contentType.IndexOf("boundary=") + 9).Trim('"');
			foreach (string part in text.Split(new[] { boundary }, StringSplitOptions.None))
			{
				int n = part.IndexOf("name=\"");
				int sep = part.IndexOf("\r\n\r\n");
				if (n < 0 || sep < 0) continue;
				string name = part.Substring(n + 6, part.IndexOf('"', n + 6) - n - 6);
				string value = part.Substring(sep + 4);
				form[name] = value.EndsWith("\r\n") ? value.Substring(0, value.Length - 2) : value;
			}
			return form;
		}

		static string Decode(string s)
		{
			return Uri.UnescapeDataString(s.Replace('+', ' '));
		}
	}
}
