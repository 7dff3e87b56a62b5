// Engine stand-in: WWW fetches http:// addresses for real (HttpClient) and reads file:// ones;
// an AssetBundle holds the bytes it came from.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public partial class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task<byte[]> task;
		byte[] data;
		int received, length;
		string failure;
		AssetBundle bundle;
		public string url { get; private set; }

		public WWW(string url)
		{
			this.url = url;
			task = url.StartsWith("file://") ? Task.Run(() => File.ReadAllBytes(new Uri(url).LocalPath)) : Fetch(url);
		}
		/// <summary>Reads the answer as it comes in, counting the bytes received.</summary>
		async Task<byte[]> Fetch(string url)
		{
			using (HttpResponseMessage response = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead))
			using (Stream stream = await response.EnsureSuccessStatusCode().Content.ReadAsStreamAsync())
			{
				length = (int)(response.Content.Headers.ContentLength ?? 0);
				MemoryStream all = new MemoryStream();
				byte[] buffer = new byte[8192];
				for (int n; (n = await stream.ReadAsync(buffer, 0, buffer.Length)) > 0; received += n) all.Write(buffer, 0, n);
				return all.ToArray();
			}
		}
		/// <summary>Waits for the transfer a little, so that a simulated frame sees local transfers finish.</summary>
		public bool isDone
		{
			get
			{
				if (data != null || failure != null) return true;
				try { if (!task.Wait(TimeSpan.FromMilliseconds(200))) return false; data = task.Result; }
				catch (AggregateException e) { failure = e.InnerException.Message; }
				return true;
			}
		}
		/// <summary>The share of the bytes received; 0 while the length is not known yet.</summary>
		public float progress { get { return isDone ? 1f : length > 0 ? (float)received / length : 0f; } }
		public string error { get { return isDone ? failure : null; } }
		public byte[] bytes { get { return isDone ? data : null; } }
		public string text { get { return bytes == null ? null : System.Text.Encoding.UTF8.GetString(data); } }
		public AssetBundle assetBundle { get { if (bundle == null && bytes != null) bundle = new AssetBundle(data) { name = url }; return bundle; } }
		public void Dispose() { }
	}

	public partial class AssetBundle : Object
	{
		internal readonly byte[] bytes;
		internal AssetBundle(byte[] bytes) { this.bytes = bytes; }
		public Object[] LoadAll() { return new Object[0]; }
		public void Unload(bool unloadAllLoadedObjects) { destroyed = true; }
	}

	public static partial class Caching
	{
		public static bool CleanCache() { return true; }
	}
}
