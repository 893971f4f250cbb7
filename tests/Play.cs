/*
 * Test helpers share one rule: Start must run first, because it gives PlayerPrefs a fresh temp
 * file holding the given newline-separated Key=value lines, resets statics that would otherwise
 * carry over from an earlier test, installs Scenes.Build as the scene builder and opens Splash.
 * The other helpers advance the engine clock, click controls by their text or read what is shown.
 * Parallel test runs are turned off because every test reads and writes these same statics. Server
 * answers HTTP on a free loopback port.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the program as the example does, with fresh PlayerPrefs and statics, and reads what it shows.</summary>
static class Play
{
	public static void Start(string edition, string prefs = "")
	{
		PlayerPrefs.path = Path.GetTempFileName();
		File.WriteAllText(PlayerPrefs.path, prefs);
		Application.platform = RuntimePlatform.WindowsPlayer;
		GUISettingss.moves = 0;
		GUISettingss.langsVersions = null;
		GUIAbout.unlocked = false;
		GUIAbout.koins = 0;
		GUIAbout.expiration = "";
		Scenes.edition = edition;
		Engine.buildScene = Scenes.Build;
		Engine.Start("Splash");
	}

	/// <summary>Through the splash and the game's tenth move to the About screen.</summary>
	public static void About(string edition = "full")
	{
		Start(edition);
		Engine.Run(6);
		GUISettingss.moves = 10;
		Engine.Run(0.1f);
	}

	public static void Click(string button)
	{
		Engine.Click(button);
		Engine.Run(0.1f);
	}

	public static string Message() => GUIAbout.messageString;

	public static string Text(string key) => LanguageManager.GetText(key);

	public static bool Shows(string kind, string text) => Engine.controls.Any(c => c.kind == kind && c.text == text);

	public static string ClosedPort()
	{
		// Port 0 lets the system choose a free port; stopping the listener right away leaves that
		// port with nothing listening.
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return "http://127.0.0.1:" + port + "/";
	}
}

/// <summary>A listener on 127.0.0.1 that answers every request with its answer.</summary>
sealed class Server : IDisposable
{
	readonly HttpListener listener = new HttpListener();
	/// <summary>
	/// The server reuses a free port chosen by ClosedPort as its own prefix.
	/// </summary>
	public readonly string url = Play.ClosedPort();
	public string answer = "";

	public Server()
	{
		listener.Prefixes.Add(url);
		listener.Start();
		Task.Run(async () =>
		{
			while (listener.IsListening)
			{
				HttpListenerContext context = await listener.GetContextAsync();
				// The answer is read on each request, so a test may change it after the server has
				// started.
				byte[] body = System.Text.Encoding.UTF8.GetBytes(answer);
				await context.Response.OutputStream.WriteAsync(body);
				context.Response.Close();
			}
		});
	}

	public void Dispose() => listener.Close();
}
