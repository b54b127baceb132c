// Stand-in for the Unity engine's WWW: real HTTP GET through HttpClient (honouring http_proxy) or a file:// read.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = true });

		readonly Task task;
		byte[] data = new byte[0];
		string err;
		AssetBundle bundle;

		public WWW(string url)
		{
			this.url = url;
			if (url.StartsWith("file://"))
			{
				try { data = File.ReadAllBytes(url.Substring(7)); }
				catch (Exception e) { err = "Couldn't open file " + url.Substring(7) + ": " + e.Message; }
				task = Task.CompletedTask;
			}
			else task = Fetch();
		}

		// the version would key Unity's cache; the stand-in always downloads
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

		async Task Fetch()
		{
			try
			{
				using (HttpResponseMessage r = await client.GetAsync(url).ConfigureAwait(false))
				{
					data = await r.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!r.IsSuccessStatusCode) err = (int)r.StatusCode + " " + r.ReasonPhrase;
				}
			}
			catch (Exception e) { err = e.GetBaseException().Message; }
		}

		public string url { get; private set; }
		public bool isDone { get { return task.IsCompleted; } }
		/// <summary>
		/// Progress is only 0 or 1 here, while Unity reports fractions as the download goes on.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		public override bool keepWaiting { get { return !isDone; } }

		// reading a result before the request is done waits for it
		public string error { get { task.Wait(); return err; } }
		public byte[] bytes { get { task.Wait(); return data; } }
		public string text
		{
			get
			{
				byte[] b = bytes;
				int bom = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, bom, b.Length - bom);
			}
		}
		public Texture2D texture
		{
			get
			{
				// Only the image's width and height are read from the header, and no pixels are
				// decoded, unlike Unity, which decodes the image data into the texture.
				var t = new Texture2D(8, 8) { name = Path.GetFileNameWithoutExtension(url) };
				t.LoadHeader(bytes);
				return t;
			}
		}
		public Texture2D textureNonReadable { get { return texture; } }
		public AssetBundle assetBundle { get { return bundle ?? (bundle = new AssetBundle(text)); } }

		public void Dispose() { }
	}
}
