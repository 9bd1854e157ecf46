using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;

// Starts the server stand-in (stubs/server) once, on a free loopback port, and points SERVER_URL at it.
public static class TestServer {
	static Process process;
	static readonly List<string> lines = new List<string>();

	public static void Start() {
		if (process != null)
			return;
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Server.dll") + " " + port) { RedirectStandardOutput = true };
		process = Process.Start(info);
		process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (lines) lines.Add(e.Data); };
		process.BeginOutputReadLine();
		AppDomain.CurrentDomain.ProcessExit += (s, e) => process.Kill();
		Environment.SetEnvironmentVariable("SERVER_URL", "http://127.0.0.1:" + port);
		Output("listening on");
	}

	// The last line the server printed that matches the pattern, waiting up to 10 s for it.
	public static Match Output(string pattern) {
		for (int i = 0; i < 200; i++) {
			lock (lines) {
				Match m = lines.Select(l => Regex.Match(l, pattern)).LastOrDefault(x => x.Success);
				if (m != null)
					return m;
			}
			Thread.Sleep(50);
		}
		throw new TimeoutException("the server printed no line matching " + pattern);
	}
}
