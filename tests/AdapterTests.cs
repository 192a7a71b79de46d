/*
 * Each test starts a local Adapter that serves the given fault codes and rate on a background
 * thread, then points the app's Wi-Fi options at it and checks what the screens show. The adapter
 * has to exist before connectTo runs, because its port is typed into the options and saved. The
 * short command delay and loop typed in connectTo keep the screens refreshing fast enough for the
 * waits of a fraction of a second used below.
 */
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

// Against the adapter's stand-in, on 127.0.0.1 as the options set it.
public class AdapterTests : HostTest
{
	/// <summary>
	/// An empty code list maps to an empty array because "".Split(',') would yield one empty code.
	/// The thread is a background thread so a listening adapter cannot keep the test process alive.
	/// </summary>
	static int adapter (string codes, double rate)
	{
		Adapter adapter = new Adapter (0, codes == "" ? new string[0] : codes.Split (','), rate);
		new Thread (adapter.serve) { IsBackground = true }.Start ();
		return adapter.port;
	}

	/// <summary>
	/// Builds the scene, dismisses the first-start alert with okButton, then fills in and saves the
	/// Wi-Fi address, port, command delay and loop.
	/// </summary>
	static void connectTo (int port)
	{
		start ();
		run ("click okButton", "click wifiOptionsButton", "type inputIpText 127.0.0.1", "type inputPortText " + port,
			"type InputcmdDelay 0.05", "type Inputloop 0.05", "click saveOptionsButton");
	}

	/// <summary>
	/// Stored codes are shown one per line, joined with CRLF; with none stored, a message is shown
	/// instead.
	/// </summary>
	[Theory]
	[InlineData ("P0133,C0300", "P0133\r\nC0300")]
	[InlineData ("P0133,C0300,B1234,U0001", "P0133\r\nC0300\r\nB1234\r\nU0001")]
	[InlineData ("", "Aucun code défaut enregistré")]
	public void theScanShowsTheStoredCodes (string codes, string shown)
	{
		connectTo (adapter (codes, 0));
		run ("click scanDefaultsButton");
		Assert.True (get ("faultsChecker").activeSelf);
		Assert.Equal (shown, text ("faultsText"));
	}

	[Fact]
	public void theScreenSaysWhenNoAdapterListens ()
	{
		// Binding to port 0 lets the system pick a free port. Stopping the listener right away
		// leaves that port with nothing listening, so the connection fails.
		TcpListener free = new TcpListener (IPAddress.Loopback, 0);
		free.Start ();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop ();
		connectTo (port);
		run ("click scanDefaultsButton");
		Assert.Equal ("Connexion à l'adaptateur impossible", text ("faultsText"));
	}

	[Fact]
	public void liveDataIsReadWhileItsScreenIsOpen ()
	{
		connectTo (adapter ("", 20));
		run ("click liveButton", "wait 0.5");
		Assert.Matches ("^Vitesse : [1-9][0-9]* km/h\r\nRégime : [0-9]+ tr/min\r\nTempérature moteur : 90 °C$", text ("liveText"));
		run ("click backButton");
		// Once the live screen is closed its text must stop changing, which shows polling ends
		// with the screen.
		string last = text ("liveText");
		run ("wait 0.3");
		Assert.Equal (last, text ("liveText"));
	}

	[Fact]
	public void theDashboardShowsTheSpeedInTheStoredUnit ()
	{
		connectTo (adapter ("", 100000));
		run ("click optionsButton", "toggle mphToggle", "click saveOptionsButton", "click dashboardButton", "wait 0.3");
		Assert.Equal ("158", text ("speedText"));
		Assert.Equal ("8450", text ("rpmText"));
		Assert.Equal ("mph", text ("unitText"));
	}

	[Fact]
	public void theZeroScreenTimesTheRunTo100 ()
	{
		connectTo (adapter ("", 50));
		run ("click zero100Button");
		Assert.Equal ("0", text ("zeroDisatnceText"));
		run ("wait 3.5");
		Assert.Matches ("^10[0-9] km/h$", text ("zeroVInfosText"));
		// The result texts carry units, so only their leading number is parsed. The wide ranges
		// allow for timing jitter between frames.
		float time = float.Parse (Regex.Match (text ("zeroTimeInfosText"), "^[0-9.]+").Value);
		float distance = float.Parse (Regex.Match (text ("zeroDisatnceText"), "^[0-9]+").Value);
		float g = float.Parse (Regex.Match (text ("zeroGMaxText"), "^[0-9.]+").Value);
		Assert.InRange (time, 1.7f, 2.3f);
		Assert.InRange (distance, 20f, 36f);
		Assert.InRange (g, 1.1f, 2.2f);
		Assert.Matches ("^[0-9]+ ms$", text ("zeroPingText"));
	}
}
