// Test helper: a small HTTP server on 127.0.0.1 that the WWW stand-in reaches through HTTP_PROXY, so the game's URLs stay
// as written. It serves a document, fails one, and answers slowly where the path says "slow".
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

public static class WebServer
{
	public const string Document = "<promo><app id=\"served\" /></promo>";
	public const int SlowSeconds = 3;
	static readonly TcpListener listener;

	static WebServer()
	{
		listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		// Read by .NET's HttpClient on its first request, so this must come before any WWW is made.
		string proxy = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
		foreach (string name in new[] { "HTTP_PROXY", "http_proxy" }) Environment.SetEnvironmentVariable(name, proxy);
		foreach (string name in new[] { "NO_PROXY", "no_proxy" }) Environment.SetEnvironmentVariable(name, null);
		Task.Run(Serve);
	}

	public static void Start() { }

	static async Task Serve()
	{
		while (true)
		{
			TcpClient client = await listener.AcceptTcpClientAsync();
			_ = Task.Run(() => Answer(client));
		}
	}

	static void Answer(TcpClient client)
	{
		using (client)
		using (NetworkStream stream = client.GetStream())
		{
			StreamReader reader = new StreamReader(stream, Encoding.ASCII);
			string requestLine = reader.ReadLine() ?? "";
			while (!string.IsNullOrEmpty(reader.ReadLine())) { }
			string path = new Uri(requestLine.Split(' ')[1]).AbsolutePath;
			int status = 200;
			byte[] body;
			if (path.Contains("slow")) Thread.Sleep(SlowSeconds * 1000);
			if (path.EndsWith("/appContent/levelData.xml")) body = File.ReadAllBytes(Path.Combine(Resources.folder, "appContent/levelData.xml"));
			else if (path.Contains("missing")) { status = 404; body = Encoding.UTF8.GetBytes("not here"); }
			else if (path.EndsWith(".png")) body = new byte[] { 0x89, 0x50, 0x4E, 0x47 };
			else body = Encoding.UTF8.GetBytes(Document);
			byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + (status == 200 ? " OK" : " Not Found") + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
			stream.Write(head, 0, head.Length);
			stream.Write(body, 0, body.Length);
		}
	}
}
