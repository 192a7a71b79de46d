// The host: does Unity's part for the scripts of src/ and no more. It builds the main scene that Unity
// would load, runs its frames and takes one typed command a line (see README.md).
using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

// The setter drops any loaded prefs and reads this file if it exists. It must run before the first
// frame, because the Start calls there read stored values. With no argument the file is
// playerprefs.txt in the working directory.
PlayerPrefs.file = args.Length > 0 ? args [0] : "playerprefs.txt";
Scene.build ();
// One frame runs before the first command is read, so every enabled behaviour on an active object
// has already had its Start.
Engine.frame ();
// The loop ends at end of input, when ReadLine gives null, or when run returns false on quit.
for (string line = Console.ReadLine (); line != null; line = Console.ReadLine ()) {
	try {
		if (!Scene.run (line)) {
			break;
		}
	} catch (Exception e) {
		// A bad command prints only its message and reading goes on. A bad command is an unknown
		// name, a missing word, an unparsable number or a missing component. The frame at the end
		// of run is skipped for that line.
		Console.WriteLine (e.Message);
	}
}

public static class Scene
{
	/// <summary>
	/// Creating the object adds it to Engine.scene. A null parent leaves it a root.
	/// </summary>
	static GameObject add (string name, Transform parent)
	{
		GameObject o = new GameObject (name);
		o.transform.SetParent (parent);
		return o;
	}

	static T add<T> (string name, Transform parent) where T : Component, new()
	{
		return add (name, parent).AddComponent<T> ();
	}

	static Text text (string name, Transform parent, string value = "")
	{
		Text t = add<Text> (name, parent);
		t.text = value;
		return t;
	}

	/// <summary>
	/// Each button also carries an Image, so show prints its colour.
	/// </summary>
	static Button button (string name, Transform parent)
	{
		GameObject o = add (name, parent);
		o.AddComponent<Image> ();
		return o.AddComponent<Button> ();
	}

	// A screen, with its back button that returns to mainCanvas.
	static Transform screen (string name, GameObject mainCanvas)
	{
		GameObject s = add (name, null);
		// The lambda captures s, so each screen's back button hides only its own screen.
		button ("backButton", s.transform).onClick.AddListener (() => {
			s.SetActive (false);
			mainCanvas.SetActive (true);
		});
		return s.transform;
	}

	// The main scene: the objects that the scripts find by name, their Inspector references and wiring.
	public static void build ()
	{
		// Emptying the scene and coroutines first keeps build repeatable. find and GameObject.Find
		// take the first match in creation order, so leftover objects would shadow the new ones.
		Engine.clear ();
		Transform proto = add ("protoPanel", null).transform;
		text ("protoBruteText", proto);
		text ("protoTranslateText", proto);
		button ("protoSelectButton", proto);
		// Registering takes protoPanel and its children out of the scene. find and show never see
		// them, and they are reached only through Resources.Load("protoPanel").
		Resources.register (proto.gameObject);
		Transform command = add ("commandPanel", null).transform;
		text ("commandText", command);
		text ("descriptText", command);
		text ("buttonText", button ("helpCommandButton", command).transform);
		Resources.register (command.gameObject);

		// First, as the project's script execution order has it: mainOptions starts before Main hides it.
		GameObject options = add ("options", null);
		Transform o = options.transform;
		// Engine.frame calls Start in scene order, then in component order. Creating options
		// before Scripts is what puts mainOptions.Start first.
		mainOptions opt = options.AddComponent<mainOptions> ();
		opt.wifiOptionsButton = button ("wifiOptionsButton", o);
		opt.btOptionsButton = button ("btOptionsButton", o);
		opt.pingWIFI = add<Image> ("pingWIFI", o);
		opt.pingBT = add<Image> ("pingBT", o);
		opt.wifiParameters = add ("wifiParameters", o);
		foreach (string n in new[] { "ipText", "inputIpText", "portText", "inputPortText" }) {
			text (n, opt.wifiParameters.transform);
		}
		opt.btParameters = add ("btParameters", o);
		Transform bt = opt.btParameters.transform;
		opt.btText = text ("btText", bt).gameObject;
		foreach (string n in new[] { "inputBTName", "inputBTAddr", "inputBTClass" }) {
			text (n, bt);
		}
		button ("btSearchButton", bt).onClick.AddListener (opt.showBtDevices);
		opt.SV_listBt = add ("SV_listBt", bt);
		opt.btListContent = add ("btListContent", opt.SV_listBt.transform);
		foreach (string n in new[] { "toBTText", "delayText", "loopText", "protocolText" }) {
			text (n, o);
		}
		foreach (string n in new[] { "InputFieldtimeoutBT", "InputcmdDelay", "Inputloop" }) {
			add<InputField> (n, o);
		}
		opt.optionTimeoutObd2InputField = add<InputField> ("InputTimeoutObd2", o);
		foreach (string n in new[] { "protocolButton", "saveOptionsButton", "cancelOptionsButton" }) {
			button (n, o);
		}
		add ("protoContent", add ("SV_proto", o).transform);
		opt.mphToggle = add<Toggle> ("mphToggle", o);
		// Both listeners run on every change of isOn, toggleUnit first and then switchMPH. This
		// includes the change made by the toggle command.
		opt.mphToggle.onValueChanged.AddListener (on => opt.toggleUnit ());
		opt.mphToggle.onValueChanged.AddListener (on => opt.switchMPH ());

		GameObject scripts = add ("Scripts", null);
		Main main = scripts.AddComponent<Main> ();
		scripts.AddComponent<obdNet> ();
		scripts.AddComponent<saveToDisk> ();
		opt.mainLanguage = scripts.AddComponent<mainLangue> ();

		GameObject mainCanvas = add ("mainCanvas", null);
		opt.mainCanvas = mainCanvas;
		foreach (string n in new[] { "optionsButton", "consoleButton", "scanDefaultsButton" }) {
			button (n, mainCanvas.transform);
		}
		main.liveButton = button ("liveButton", mainCanvas.transform);
		main.zero100Button = button ("zero100Button", mainCanvas.transform);
		// The casts hold because every object made here gets a RectTransform as its transform.
		main.zero100ButtonGO = (RectTransform)main.zero100Button.transform;
		main.dashButtonGO = (RectTransform)button ("dashboardButton", mainCanvas.transform).transform;

		main.alertCanvas = add ("alertCanvas", null);
		mainAlert alert = main.alertCanvas.AddComponent<mainAlert> ();
		alert.alertText = text ("alertText", main.alertCanvas.transform);
		button ("okButton", main.alertCanvas.transform).onClick.AddListener (alert.ok);

		screen ("console", mainCanvas).gameObject.AddComponent<mainConsole> ();
		Transform s = screen ("faultsChecker", mainCanvas);
		s.gameObject.AddComponent<mainFaultsChecker> ().faultsText = text ("faultsText", s);
		s = screen ("live", mainCanvas);
		s.gameObject.AddComponent<mainLive> ().liveText = text ("liveText", s);
		s = screen ("dashBoard", mainCanvas);
		dashboard dash = s.gameObject.AddComponent<dashboard> ();
		dash.speedText = text ("speedText", s);
		dash.rpmText = text ("rpmText", s);
		// Only the dashboard's label is listed, so mainLangue's unit change reaches just this one
		// Text. It starts as km/h whatever unit is stored.
		opt.mainLanguage.unitTexts = new[] { text ("unitText", s, "km/h") };
		s = screen ("zero", mainCanvas);
		zzeroInfosDataPanel infos = s.gameObject.AddComponent<zzeroInfosDataPanel> ();
		// Filling the info texts after this line is enough, because nothing reads them before the
		// first frame.
		s.gameObject.AddComponent<mainZeroCents> ().zeroInfos = infos;
		infos.zeroTimeInfosText = text ("zeroTimeInfosText", s);
		infos.zeroVInfosText = text ("zeroVInfosText", s);
		infos.zeroRInfosText = text ("zeroRInfosText", s);
		infos.zeroDisatnceText = text ("zeroDisatnceText", s);
		infos.zeroGMaxText = text ("zeroGMaxText", s);
		infos.zeroPingText = text ("zeroPingText", s);

		add<ProgressBar.ProgressRadialBehaviour> ("ProgressRadialHollow", add ("initCanvas", null).transform);
		main.graphObject = add ("graphObject", null);
		main.exitGraphButton = button ("exitGraphButton", main.graphObject.transform);
	}

	// The N-th active object of that name, from 1.
	static GameObject find (string name, int n = 1)
	{
		// Scene order is creation order. ElementAtOrDefault gives null past the end, so "click
		// backButton 2" throws when only one back button is active. An N of 0 or less throws the
		// same way.
		return Engine.scene.Where (g => g.name == name && g.activeInHierarchy).ElementAtOrDefault (n - 1) ?? throw new ArgumentException ("no active " + name);
	}

	// Runs one typed command, then a frame; false on quit.
	public static bool run (string line)
	{
		// The split gives at most three parts and the third keeps its spaces, so "type ipText a b"
		// sets "a b". An empty line gives w[0] "" and so the usage text. A missing name throws
		// IndexOutOfRangeException, which the read loop catches.
		string[] w = line.Trim ().Split (' ', 3);
		switch (w [0]) {
		case "click":
			find (w [1], w.Length > 2 ? int.Parse (w [2]) : 1).GetComponent<Button> ().onClick.Invoke ();
			break;
		case "type":
			GameObject field = find (w [1]);
			string value = w.Length > 2 ? w [2] : "";
			// An InputField wins over a Text on the same object. Setting the text fires no event.
			if (field.GetComponent<InputField> () != null) {
				field.GetComponent<InputField> ().text = value;
			} else {
				field.GetComponent<Text> ().text = value;
			}
			break;
		case "toggle":
			Toggle toggle = find (w [1]).GetComponent<Toggle> ();
			// Going through the setter makes onValueChanged fire, since the value always changes
			// here.
			toggle.isOn = !toggle.isOn;
			break;
		case "turn":
			// Enum.Parse matches the enum's names case-sensitively, e.g. "turn LandscapeLeft". It
			// only sets the value that the scripts read.
			Input.deviceOrientation = Enum.Parse<DeviceOrientation> (w [1]);
			break;
		case "wait":
			// Frames run about every 20 ms until the time has passed, so coroutine waits come due
			// meanwhile. float.Parse follows the current culture.
			float end = Time.realtimeSinceStartup + float.Parse (w [1]);
			while (Time.realtimeSinceStartup < end) {
				Engine.frame ();
				Thread.Sleep (20);
			}
			break;
		case "show":
			// Roots are listed in creation order. Registered prefabs are no longer in the scene.
			foreach (GameObject root in Engine.scene.Where (g => g.transform.parent == null)) {
				show (root.transform, "");
			}
			break;
		case "quit":
			return false;
		default:
			Console.WriteLine ("click NAME [N] | type NAME TEXT | toggle NAME | turn ORIENTATION | wait SECONDS | show | quit");
			break;
		}
		// Every command but quit is followed by one frame, which runs Update, the due coroutine
		// steps and LateUpdate.
		Engine.frame ();
		return true;
	}

	// An active object with its text, field, toggle, colour and position, then its children.
	static void show (Transform t, string indent)
	{
		// activeSelf is enough here, because an inactive object's children are never visited.
		if (!t.gameObject.activeSelf) {
			return;
		}
		string line = indent + t.gameObject.name;
		if (t.GetComponent<Text> () != null) {
			// "\r\n" becomes " | " so that each object stays on one output line.
			line += " \"" + t.GetComponent<Text> ().text.Replace ("\r\n", " | ") + "\"";
		}
		if (t.GetComponent<InputField> () != null) {
			line += " [" + t.GetComponent<InputField> ().text + "]";
		}
		if (t.GetComponent<Toggle> () != null) {
			line += t.GetComponent<Toggle> ().isOn ? " [x]" : " [ ]";
		}
		if (t.GetComponent<Image> () != null) {
			line += " " + t.GetComponent<Image> ().color;
		}
		// The position is printed only when x or y is non-zero. z is ignored.
		if (t.localPosition.x != 0 || t.localPosition.y != 0) {
			line += " " + t.localPosition;
		}
		Console.WriteLine (line);
		foreach (Transform child in t) {
			show (child, indent + "  ");
		}
	}
}
