/*
 * Sets up the app's main menu screen and switches from it to each feature screen. Start stores a
 * default ip and port on first run. It looks up the menu buttons and feature screens by name,
 * caches their components, wires each button to a launch method, then hides each screen. Each
 * launch method hides mainCanvas, activates one screen and calls that screen's own start method.
 * LateUpdate keeps two menu buttons placed to suit the device's orientation.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using System.Text;

public class Main : MonoBehaviour
{
	public GameObject mainCanvas;

	private Button consoleButton;
	private Button optionsButton;

	public GameObject console;
	public mainConsole mainConsoleScript;

	public mainOptions mainOptionsScript;
	public GameObject options;

	public GameObject alertCanvas;
	public mainAlert alert;

	private Button scanDefaultsButton;

	public GameObject faultsChecker;
	public mainFaultsChecker mainFaultsChecker;

	public GameObject live;
	public Button liveButton;

	public Text alertText;

	public RectTransform zero100ButtonGO;
	public RectTransform dashButtonGO;
	public Button zero100Button;

	public Vector3 oriV;
	public Vector3 oriH;
	public Vector3 oriV2;
	public Vector3 oriH2;

	public GameObject zero;

	public GameObject initCanvas;
	public ProgressBar.ProgressRadialBehaviour ProgressRadialHollow;

	public GameObject graphObject;
	public Text graphTimeText;
	public Text graphKmhText;
	public Text graphDistText;
	public Text graphGText;
	public Text graphRText;
	public UILineRenderer_custom zeroGraphVitesse;
	public UILineRenderer_custom zeroGraphAccel;
	public UILineRenderer_custom zeroGraphDistance;
	public UILineRenderer_custom zeroGraphRpm;
	public UILineRenderer_custom zeroGraphMap;
	public UILineRenderer_custom zeroGraphMaf;
	public saveToDisk saveToDisk;
	public Button exitGraphButton;
	public bool graphMode;
	public GameObject graphPointReservoir;

	public Button dashboardButton;
	public GameObject dashBoard;


	// Use this for initialization
	void Start ()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		// A missing key reads back as an empty string, so on first run a default ip is saved.
		if (PlayerPrefs.GetString ("ip") == string.Empty || PlayerPrefs.GetString ("ip") == null) {
			PlayerPrefs.SetString ("ip", "192.168.0.10");
			PlayerPrefs.Save ();
		}

		// GetInt returns 0 for a missing key, so 0 is treated as unset; a saved port of 0 would
		// also be replaced by the default.
		if (PlayerPrefs.GetInt ("port") == 0) {
			PlayerPrefs.SetInt ("port", 35000);
			PlayerPrefs.Save ();
		}

		// GameObject.Find only returns active objects, so each lookup must run before its object
		// is deactivated further down.
		alert = GameObject.Find ("alertCanvas").GetComponent<mainAlert> ();
		alertCanvas.SetActive (false);

		mainCanvas = GameObject.Find ("mainCanvas");

		optionsButton = GameObject.Find ("optionsButton").GetComponent<Button> ();
		optionsButton.onClick.AddListener (showOptions);

		consoleButton = GameObject.Find ("consoleButton").GetComponent<Button> ();
		consoleButton.onClick.AddListener (launchConsole);

		console = GameObject.Find ("console");
		mainConsoleScript = console.GetComponent<mainConsole> ();
		// The script stays disabled until launchConsole turns it on, so its per-frame code does
		// not run while the menu is shown.
		mainConsoleScript.enabled = false;
		console.SetActive (false);

		scanDefaultsButton = GameObject.Find ("scanDefaultsButton").GetComponent<Button> ();
		scanDefaultsButton.onClick.AddListener (launchFaultsScan);
		faultsChecker = GameObject.Find ("faultsChecker");
		mainFaultsChecker = faultsChecker.GetComponent<mainFaultsChecker> ();
		// Stays disabled until launchFaultsScan has called connectODB.
		mainFaultsChecker.enabled = false;
		faultsChecker.SetActive (false);

		options = GameObject.Find ("options");
		mainOptionsScript = options.GetComponent<mainOptions> ();
		options.SetActive (false);

		dashboardButton = GameObject.Find ("dashboardButton").GetComponent<Button> ();
		dashboardButton.onClick.AddListener (launchDashboard);

		dashBoard = GameObject.Find ("dashBoard");
		dashBoard.SetActive (false);

		initCanvas = GameObject.Find ("initCanvas");
		ProgressRadialHollow = GameObject.Find ("ProgressRadialHollow").GetComponent<ProgressBar.ProgressRadialBehaviour> ();
		initCanvas.SetActive (false);

		// Any value other than "bt" or "wifi", including the empty string of an unset key, opens
		// the options screen with an alert.
		if (PlayerPrefs.GetString ("networkMode") != "bt" && PlayerPrefs.GetString ("networkMode") != "wifi") {
			showOptions ();
			alertCanvas.SetActive (true);
			alert.alert ("\r\n\r\n\r\nLa connection n'est pas paramétré", null);
		}

		liveButton.onClick.AddListener (launchLive);
		live = GameObject.Find ("live");
		live.SetActive (false);

		zero100Button.onClick.AddListener (launchZero);
		zero = GameObject.Find ("zero");
		zero.SetActive (false);

		// The V pair is used in portrait, with the two buttons side by side at y 300 (x 100 and
		// -100). The H pair is used in landscape, stacked at x -300 (y 100 and -100).
		oriV = new Vector3 (100, 300, 0);
		oriH = new Vector3 (-300, 100, 0);
		oriV2 = new Vector3 (-100, 300, 0);
		oriH2 = new Vector3 (-300, -100, 0);


		exitGraphButton.onClick.AddListener (quitGraph);
		graphObject.SetActive (false);
		saveToDisk = GetComponent<saveToDisk> ();

		// At startup the layout follows the screen orientation; afterwards LateUpdate follows the
		// physical device orientation.
		if (Screen.orientation == ScreenOrientation.LandscapeLeft) {
			zero100ButtonGO.transform.localPosition = oriH;
			dashButtonGO.transform.localPosition = oriH2;
		}

		// On Android API levels below 21 the dashboard button is hidden; elsewhere getSDKInt
		// returns 25, so the button stays.
		if (getSDKInt () < 21) {
			dashboardButton.gameObject.SetActive (false);
		}
	}

	// Update is called once per frame
	void Update ()
	{
		if (Application.platform == RuntimePlatform.Android) {
			// On Android the back button arrives as Escape, so pressing it quits the app.
			if (Input.GetKeyUp (KeyCode.Escape)) {
				Application.Quit ();
			}
		}
	}

	public void LateUpdate ()
	{
		// FaceUp, FaceDown and Unknown match no case, so the buttons keep their last positions.
		switch (Input.deviceOrientation) {
		case DeviceOrientation.Portrait:
			zero100ButtonGO.transform.localPosition = oriV;
			dashButtonGO.transform.localPosition = oriV2;
			break;
		case DeviceOrientation.PortraitUpsideDown:
			zero100ButtonGO.transform.localPosition = oriV;
			dashButtonGO.transform.localPosition = oriV2;
			break;
		case DeviceOrientation.LandscapeLeft:
			zero100ButtonGO.transform.localPosition = oriH;
			dashButtonGO.transform.localPosition = oriH2;
			break;
		case DeviceOrientation.LandscapeRight:
			zero100ButtonGO.transform.localPosition = oriH;
			dashButtonGO.transform.localPosition = oriH2;
			break;
		}
	}


	public void launchDashboard ()
	{
		Debug.Log ("dashboard");
		dashBoard.SetActive (true);
		dashBoard.GetComponent<dashboard> ().startDashboard ();
	}


	public void launchZero ()
	{
		mainCanvas.SetActive (false);
		zero.SetActive (true);
		// Portrait autorotation is turned off and landscape forced before the 0-100 screen
		// initializes.
		Screen.autorotateToPortrait = false;
		Screen.autorotateToPortraitUpsideDown = false;
		Screen.orientation = ScreenOrientation.Landscape;
		zero.GetComponent<mainZeroCents> ().initZeroCent ();
	}

	public void launchLive ()
	{
		mainCanvas.SetActive (false);
		live.SetActive (true);
		live.GetComponent<mainLive> ().startLive ();
	}

	public void launchConsole ()
	{
		mainCanvas.SetActive (false);
		console.SetActive (true);
		mainConsoleScript.enabled = true;
	}

	public void launchFaultsScan ()
	{
		mainCanvas.SetActive (false);
		faultsChecker.SetActive (true);
		// connectODB runs before the script is enabled.
		faultsChecker.GetComponent<mainFaultsChecker> ().connectODB ();
		mainFaultsChecker.enabled = true;
	}

	public void showOptions ()
	{
		mainCanvas.SetActive (false);
		options.SetActive (true);
		// The coroutine is started on Main, not on options, so it runs under this behaviour's
		// lifetime.
		StartCoroutine (mainOptionsScript.checkConnection ());
		mainOptionsScript.checkMode ();
	}

	public void quitGraph ()
	{
		graphMode = false;
		graphObject.SetActive (false);
	}

	/// <summary>
	/// Returns the Android API level, or 25 on any other platform.
	/// </summary>
	static int getSDKInt ()
	{
		if (Application.platform == RuntimePlatform.Android) {
			// Reads android.os.Build.VERSION.SDK_INT through JNI; the using block disposes the
			// Java class handle.
			using (var version = new AndroidJavaClass ("android.os.Build$VERSION")) {
				return version.GetStatic<int> ("SDK_INT");
			}
		} else {
			return 25;
		}
	}
}
