// Plain stand-in of an ELM327 OBD-II adapter, not the device: a console program on 127.0.0.1 that prints
// each command it receives and answers the ones the scripts send, for a car with the trouble codes given
// that speeds up from 0 at the rate given (km/h per second) from the moment the link opens.
// Usage: Elm327 [PORT] [--codes P0133,C0300] [--rate KMH_PER_S]
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class Adapter
{
	readonly TcpListener listener;
	readonly string[] codes;
	readonly double rate;

	public static void Main (string[] args)
	{
		int port = 35000;
		string[] codes = { };
		double rate = 10;
		for (int i = 0; i < args.Length; i++) {
			if (args [i] == "--codes") {
				codes = args [++i].Split (',');
			} else if (args [i] == "--rate") {
				rate = double.Parse (args [++i]);
			} else {
				port = int.Parse (args [i]);
			}
		}
		Adapter adapter = new Adapter (port, codes, rate);
		Console.WriteLine ("ELM327 stand-in on 127.0.0.1:" + adapter.port);
		adapter.serve ();
	}

	public Adapter (int port, string[] codes, double rate)
	{
		this.codes = codes;
		this.rate = rate;
		listener = new TcpListener (IPAddress.Loopback, port);
		listener.Start ();
	}

	public int port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

	// Each link on a thread of its own.
	public void serve ()
	{
		while (true) {
			TcpClient client = listener.AcceptTcpClient ();
			new Thread (() => talk (client)) { IsBackground = true }.Start ();
		}
	}

	void talk (TcpClient client)
	{
		Stopwatch opened = Stopwatch.StartNew ();
		StringBuilder command = new StringBuilder ();
		try {
			NetworkStream stream = client.GetStream ();
			for (int c = stream.ReadByte (); c != -1; c = stream.ReadByte ()) {
				if (c != '\r') {
					command.Append ((char)c);
					continue;
				}
				string cmd = command.ToString ().Replace (" ", "").ToUpperInvariant ();
				command.Clear ();
				Console.WriteLine (cmd);
				byte[] answer = Encoding.ASCII.GetBytes (this.answer (cmd, opened.Elapsed.TotalSeconds) + "\r\r>");
				stream.Write (answer, 0, answer.Length);
			}
		} catch (IOException) {
		}
		client.Close ();
	}

	string answer (string cmd, double seconds)
	{
		int speed = (int)Math.Min (255, rate * seconds);
		int rpm = (800 + speed * 30) * 4;
		if (cmd == "ATZ") {
			return "ELM327 v1.5";
		}
		if (cmd.StartsWith ("AT")) {
			return "OK";
		}
		switch (cmd) {
		case "03":
			return troubleCodes ();
		case "010D":
			return "41 0D " + speed.ToString ("X2");
		case "010C":
			return "41 0C " + (rpm >> 8).ToString ("X2") + " " + (rpm & 255).ToString ("X2");
		case "0105":
			return "41 05 " + (90 + 40).ToString ("X2");
		}
		return "NO DATA";
	}

	// Two bytes a code (two bits for the letter, then four digits), three codes a line after 43,
	// the last line filled with 00.
	string troubleCodes ()
	{
		string hex = string.Concat (codes.Select (c => ("PCBU".IndexOf (c [0]) << 14 | Convert.ToInt32 (c.Substring (1), 16)).ToString ("X4")));
		hex = hex.PadRight (Math.Max (12, (hex.Length + 11) / 12 * 12), '0');
		return string.Join ("\r", Enumerable.Range (0, hex.Length / 12).Select (l => "43 " + string.Join (" ", Enumerable.Range (0, 6).Select (k => hex.Substring (l * 12 + k * 2, 2)))));
	}
}
