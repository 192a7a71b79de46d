/*
 * Tests of the scene's screens with no adapter involved: first-start defaults, loading, saving and
 * cancelling options, network mode, protocol choice, speed unit, orientation layout, console and
 * graph. The HostTest constructor gives each test a new empty PlayerPrefs file, so prefs set
 * before start() act as settings from an earlier run. Calling start() a second time rebuilds the
 * scene over the same prefs, which acts as a relaunch.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SceneTests : HostTest
{
	[Fact]
	public void firstStartStoresTheDefaultsAndAsksForTheConnection ()
	{
		// With nothing stored, the first start writes the defaults, opens options over a hidden
		// main canvas, raises the alert and paints pingWIFI red.
		start ();
		Assert.Equal ("192.168.0.10", PlayerPrefs.GetString ("ip"));
		Assert.Equal (35000, PlayerPrefs.GetInt ("port"));
		Assert.Equal (10, PlayerPrefs.GetInt ("timeout"));
		Assert.Equal (1f, PlayerPrefs.GetFloat ("cmdLoop"));
		Assert.Equal ("atsp0", PlayerPrefs.GetString ("protocol"));
		Assert.True (get ("options").activeSelf);
		Assert.False (get ("mainCanvas").activeSelf);
		Assert.Contains ("La connection n'est pas paramétré", text ("alertText"));
		Assert.Equal (Color.red, get ("pingWIFI").GetComponent<Image> ().color);
		// Dismissing the alert leaves every screen hidden while the main buttons stay active.
		run ("click okButton");
		Assert.False (get ("alertCanvas").activeSelf);
		foreach (string screen in new[] { "console", "faultsChecker", "dashBoard", "initCanvas", "live", "zero", "graphObject" }) {
			Assert.False (get (screen).activeSelf);
		}
		Assert.True (get ("dashboardButton").activeSelf);
	}

	[Fact]
	public void optionsOpenWithTheStoredSettings ()
	{
		// Stored as a previous run would leave them. The mode "bt" should open the Bluetooth
		// panel, and "atsp6" should show its protocol name.
		PlayerPrefs.SetString ("networkMode", "bt");
		PlayerPrefs.SetString ("ip", "127.0.0.1");
		PlayerPrefs.SetInt ("port", 35001);
		PlayerPrefs.SetString ("btName", "OBDII");
		PlayerPrefs.SetString ("btAddr", "00:1D:A5");
		PlayerPrefs.SetInt ("timeout", 5);
		PlayerPrefs.SetFloat ("cmdDelay", 0.5f);
		PlayerPrefs.SetString ("protocol", "atsp6");
		start ();
		Assert.True (get ("mainCanvas").activeSelf);
		run ("click optionsButton");
		Assert.Equal ("127.0.0.1", text ("ipText"));
		Assert.Equal ("35001", text ("portText"));
		Assert.Equal ("OBDII", text ("btText"));
		Assert.Equal ("00:1D:A5", text ("inputBTAddr"));
		Assert.Equal ("5", text ("toBTText"));
		Assert.Equal ("0.5", text ("delayText"));
		Assert.Equal ("ISO 15765-4 CAN 11bit 500kb", text ("protocolText"));
		Assert.True (get ("btParameters").activeSelf);
		Assert.False (get ("wifiParameters").activeSelf);
		Assert.Equal (Color.green, get ("btOptionsButton").GetComponent<Image> ().color);
	}

	[Fact]
	public void networkModeIsWifiOrBluetoothAndStaysSet ()
	{
		start ();
		// The mode buttons write networkMode at once, with no save.
		run ("click okButton", "click btOptionsButton");
		Assert.Equal ("bt", PlayerPrefs.GetString ("networkMode"));
		Assert.True (get ("btParameters").activeSelf);
		Assert.False (get ("wifiParameters").activeSelf);
		run ("click wifiOptionsButton");
		Assert.Equal ("wifi", PlayerPrefs.GetString ("networkMode"));
		Assert.True (get ("wifiParameters").activeSelf);
		Assert.False (get ("btParameters").activeSelf);
		Assert.Equal (Color.white, get ("btOptionsButton").GetComponent<Image> ().color);
		// Relaunching over what the first run stored opens neither the alert nor the options.
		start ();
		Assert.False (get ("alertCanvas").activeSelf);
		Assert.False (get ("options").activeSelf);
	}

	[Fact]
	public void aProtocolIsChosenFromTheListOfTen ()
	{
		start ();
		run ("click okButton", "click protocolButton");
		Assert.Equal (10, get ("protoContent").transform.childCount);
		// The argument picks one entry of the list. Entry 7 stores "atsp6", updates the label and
		// closes the list.
		run ("click protoSelectButton 7");
		Assert.Equal ("atsp6", PlayerPrefs.GetString ("protocol"));
		Assert.Equal ("ISO 15765-4 CAN 11bit 500kb", text ("protocolText"));
		Assert.False (get ("SV_proto").activeSelf);
	}

	[Fact]
	public void saveStoresTheFilledFieldsAndCancelNone ()
	{
		start ();
		run ("click okButton", "click wifiOptionsButton", "type inputIpText 127.0.0.1", "type inputPortText 35001", "type InputFieldtimeoutBT 5",
			"type InputcmdDelay 0.5", "type Inputloop 2.5", "type InputTimeoutObd2 25", "click saveOptionsButton");
		// The delay and loop are checked on the obdNet component too, since saving also copies
		// them there.
		obdNet obdNetwork = get ("Scripts").GetComponent<obdNet> ();
		// The second pass runs after a save with every field typed empty and expects the same
		// values, so empty fields leave the stored ones unchanged.
		for (int pass = 0; pass < 2; pass++) {
			Assert.Equal ("127.0.0.1", PlayerPrefs.GetString ("ip"));
			Assert.Equal (35001, PlayerPrefs.GetInt ("port"));
			Assert.Equal (5, PlayerPrefs.GetInt ("timeout"));
			Assert.Equal (2.5f, PlayerPrefs.GetFloat ("cmdLoop"));
			Assert.Equal (25, PlayerPrefs.GetInt ("obd2Timeout"));
			Assert.Equal (0.5f, obdNetwork.cmdDelay);
			Assert.Equal (2.5f, obdNetwork.cmdLoop);
			Assert.True (get ("mainCanvas").activeSelf);
			Assert.False (get ("options").activeSelf);
			run ("click optionsButton", "type inputIpText", "type inputPortText", "type InputFieldtimeoutBT", "type InputcmdDelay", "type Inputloop",
				"type InputTimeoutObd2", "click saveOptionsButton");
		}
		// Cancel leaves the typed address unsaved and returns to the main canvas.
		run ("click optionsButton", "type inputIpText 127.0.0.2", "click cancelOptionsButton");
		Assert.Equal ("127.0.0.1", PlayerPrefs.GetString ("ip"));
		Assert.True (get ("mainCanvas").activeSelf);
	}

	[Fact]
	public void theSpeedUnitIsStoredAndShownAgain ()
	{
		start ();
		// The toggle stores "unite" right away. The stored value is "kmh" or "mph", while the
		// label reads "km/h" or "mph".
		run ("click okButton", "toggle mphToggle");
		Assert.Equal ("mph", PlayerPrefs.GetString ("unite"));
		Assert.Equal ("mph", text ("unitText"));
		start ();
		Assert.True (get ("mphToggle").GetComponent<Toggle> ().isOn);
		Assert.Equal ("mph", text ("unitText"));
		run ("click okButton", "toggle mphToggle");
		Assert.Equal ("kmh", PlayerPrefs.GetString ("unite"));
		Assert.Equal ("km/h", text ("unitText"));
	}

	[Fact]
	public void theButtonsFollowTheOrientation ()
	{
		// Landscape puts the buttons in a column on the left, and portrait puts them in a row at
		// the top. FaceUp keeps the last layout, and LandscapeRight uses the same layout as
		// LandscapeLeft.
		Screen.orientation = ScreenOrientation.LandscapeLeft;
		start ();
		Assert.Equal (new Vector3 (-300, 100, 0), get ("zero100Button").transform.localPosition);
		Assert.Equal (new Vector3 (-300, -100, 0), get ("dashboardButton").transform.localPosition);
		run ("turn Portrait");
		Assert.Equal (new Vector3 (100, 300, 0), get ("zero100Button").transform.localPosition);
		Assert.Equal (new Vector3 (-100, 300, 0), get ("dashboardButton").transform.localPosition);
		run ("turn FaceUp");
		Assert.Equal (new Vector3 (100, 300, 0), get ("zero100Button").transform.localPosition);
		run ("turn LandscapeRight");
		Assert.Equal (new Vector3 (-300, -100, 0), get ("dashboardButton").transform.localPosition);
	}

	[Fact]
	public void theConsoleOpensAndTheBackButtonReturns ()
	{
		start ();
		// okButton and cancel reach the main canvas before the console button is clicked.
		run ("click okButton", "click cancelOptionsButton", "click consoleButton");
		Assert.True (get ("console").activeSelf);
		Assert.True (get ("console").GetComponent<mainConsole> ().enabled);
		Assert.False (get ("mainCanvas").activeSelf);
		run ("click backButton");
		Assert.True (get ("mainCanvas").activeSelf);
	}

	[Fact]
	public void leavingTheGraphHidesIt ()
	{
		start ();
		Main main = get ("Scripts").GetComponent<Main> ();
		// The graph is opened by setting the flag and the object directly. Exiting must clear
		// both.
		main.graphMode = true;
		get ("graphObject").SetActive (true);
		run ("click exitGraphButton");
		Assert.False (main.graphMode);
		Assert.False (get ("graphObject").activeSelf);
	}
}
