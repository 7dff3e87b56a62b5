// Stand-in for the update server: a few lines of HttpListener serving the files in www/ on 127.0.0.1.
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

/// <summary>The update server's stand-in: serves the files in www/ (the update information and a blank
/// placeholder bundle) on 127.0.0.1, on a free port, from the first use of Address until the process
/// ends. In a .txt file, {server} reads as the server's own address. Other paths answer 404.</summary>
public static class UpdateServer
{
	static readonly object gate = new object();
	static string address;

	public static string Address
	{
		get
		{
			lock (gate)
			{
				if (address == null) Start();
				return address;
			}
		}
	}

	static void Start()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		address = "http://127.0.0.1:" + port;
		Task.Run(() => { while (true) Serve(listener.GetContext()); });
	}

	static void Serve(HttpListenerContext context)
	{
		string name = context.Request.Url.AbsolutePath.TrimStart('/');
		using (Stream file = typeof(UpdateServer).Assembly.GetManifestResourceStream(name))
		{
			if (file == null) context.Response.StatusCode = 404;
			else
			{
				MemoryStream data = new MemoryStream();
				file.CopyTo(data);
				byte[] bytes = data.ToArray();
				if (name.EndsWith(".txt")) bytes = Encoding.UTF8.GetBytes(Encoding.UTF8.GetString(bytes).Replace("{server}", address));
				context.Response.ContentLength64 = bytes.Length;
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			}
		}
		context.Response.Close();
	}
}
