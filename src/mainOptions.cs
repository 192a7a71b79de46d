using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using System.Text.RegularExpressions;
using System;


public class mainOptions : MonoBehaviour {
	// Page d'options
	public Button wifiOptionsButton;
	public Button btOptionsButton;
	public Image pingWIFI;
	public Image pingBT;

	public GameObject wifiParameters;
	public GameObject btParameters;
	public GameObject SV_listBt;
	public GameObject btListContent;
	public GameObject btText;
	// Private text
	Text ipText;
	Text portText;
	Text inputIpText;
	Text inputPortText;
	Text inputBTName;
	Text inputBTAddr;
	Text inputBTClass;
	Button saveOptionsButton;
	Button cancelOptionsButton;
	public GameObject mainCanvas;
	bool isBTActive;
	bool isWIFIActive;
	public string networkMode;
	Text toBTText, delayText, loopText;
	InputField inputToBT, inputDelay, inputLoop;
	obdNet obdNetwork;
	public Button protocolButton;
    public Text protocolText;
    public List<string> protoList;
    public GameObject SV_proto;
    public GameObject protoContent;
    public InputField optionTimeoutObd2InputField;
    public Toggle enToggle;
    public Toggle frToggle;
    public Text uiTeextOptionVehicule;
    public Text uiTeextOptionReseau;
    public Toggle mphToggle;
    public mainLangue mainLanguage;
	// Use this for initialization
	void Start () {

        
        // A stored timeout below 1 marks a first run or a reset, and all four timing settings are
        // then written together so later reads never return zero defaults.
        if (PlayerPrefs.GetInt("timeout") < 1) {
            PlayerPrefs.SetInt("timeout", 10);
            PlayerPrefs.SetFloat("cmdDelay", 1);
            PlayerPrefs.SetFloat("cmdLoop", 1);
            PlayerPrefs.SetInt("obd2Timeout", 0);
            PlayerPrefs.Save();
        }

        // An empty protocol falls back to "atsp0", the automatic protocol, which matches the
        // default branch of getProto.
        if (PlayerPrefs.GetString("protocol") == string.Empty) {
             PlayerPrefs.SetString("protocol", "atsp0");
             PlayerPrefs.Save();
        }

        // Only "mph" changes the toggle: the stored unit switches it on.
        if (PlayerPrefs.GetString("unite") == "mph") { mphToggle.isOn = true; }

        
        // Les commandes OBD2 2.0
        protoList = new List<string>(new string[] {
                    "atsp0", //Automatic (Default)
                    "atsp1", //SAE J1850 PWM (41.6 Kbaud)
                    "atsp2", //SAE J1850 VPW (10.4 Kbaud)
                    "atsp3", //ISO 9141-2 (5 baud init, 10.4 Kbaud)
                    "atsp4", //ISO 14230-4 KWP (5 baud init, 10.4 Kbaud)
                    "atsp5", //ISO 14230-4 KWP (fast init, 10.4 Kbaud)
                    "atsp6", //ISO 15765-4 CAN (11 bit ID, 500 Kbaud)
                    "atsp7", //ISO 15765-4 CAN (29 bit ID, 500 Kbaud)
                    "atsp8", //ISO 15765-4 CAN (11 bit ID, 250 Kbaud)
                    "atsp9", //ISO 15765-4 CAN (29 bit ID, 250 Kbaud)
                });
         // The list is built while SV_proto is still active, because GameObject.Find does not
         // return inactive objects; it is hidden only after being filled.
         SV_proto = GameObject.Find("SV_proto");
        protoContent = GameObject.Find("protoContent");
        generateListProto();
        SV_proto.SetActive(false);

		// The "Scripts" object has to carry an obdNet component, or saving the delay and loop
		// settings fails.
		obdNetwork = GameObject.Find("Scripts").GetComponent<obdNet>();
		networkMode = PlayerPrefs.GetString("networkMode");
		//Boutons
		wifiOptionsButton.onClick.AddListener(setWifiMode);
		btOptionsButton.onClick.AddListener(setBtMode);
		//Text
		ipText = GameObject.Find("ipText").GetComponent<Text>();
		ipText.text = PlayerPrefs.GetString("ip");
		portText = GameObject.Find("portText").GetComponent<Text>();
		portText.text = PlayerPrefs.GetInt("port").ToString();
		// Bouton save
		saveOptionsButton = GameObject.Find("saveOptionsButton").GetComponent<Button>();
		saveOptionsButton.onClick.AddListener(saveOptions);
		// Bouton cancel
		cancelOptionsButton = GameObject.Find("cancelOptionsButton").GetComponent<Button>();
		cancelOptionsButton.onClick.AddListener(cancelOptions);
		// IP PORT input
		inputIpText = GameObject.Find("inputIpText").GetComponent<Text>();
		inputPortText = GameObject.Find("inputPortText").GetComponent<Text>();
		// Bt
		inputBTName = GameObject.Find("inputBTName").GetComponent<Text>();
		inputBTName.text = PlayerPrefs.GetString("btName");
		inputBTAddr = GameObject.Find("inputBTAddr").GetComponent<Text>();
		inputBTAddr.text = PlayerPrefs.GetString("btAddr");
		inputBTClass = GameObject.Find("inputBTClass").GetComponent<Text>();
		inputBTClass.text = PlayerPrefs.GetString("btClass");
		// Others
		toBTText = GameObject.Find("toBTText").GetComponent<Text>();
		delayText = GameObject.Find("delayText").GetComponent<Text>();
		loopText = GameObject.Find("loopText").GetComponent<Text>();
		
		inputToBT = GameObject.Find("InputFieldtimeoutBT").GetComponent<InputField>();
		inputDelay = GameObject.Find("InputcmdDelay").GetComponent<InputField>();
		inputLoop = GameObject.Find("Inputloop").GetComponent<InputField>();

		// Declaration des variables
		toBTText.text = PlayerPrefs.GetInt("timeout").ToString();
		delayText.text = PlayerPrefs.GetFloat("cmdDelay").ToString();
		loopText.text = PlayerPrefs.GetFloat("cmdLoop").ToString();
		protocolButton = GameObject.Find("protocolButton").GetComponent<Button>();
		protocolButton.onClick.AddListener(showProto);
		protocolText = GameObject.Find("protocolText").GetComponent<Text>();
		protocolText.text = getProto(PlayerPrefs.GetString("protocol"));



		// Check for network mode
		if (PlayerPrefs.GetString("networkMode") == "wifi") {
			// Cacher les parametres de mode bt
			btParameters.SetActive(false);
			// Changer les couleurs des boutons
			wifiOptionsButton.GetComponent<Image>().color = Color.green;
		}
		else if (PlayerPrefs.GetString("networkMode") == "bt") {
			// Cacher les parametre de mode wifi
			wifiParameters.SetActive(false);
			// Changer les couleurs des boutons
			btOptionsButton.GetComponent<Image>().color = Color.green;
		}
		else {
			// Aucun mode n'a jamais ete selectionne.
			wifiParameters.SetActive(false);
			btParameters.SetActive(false);
		}

		optionTimeoutObd2InputField.text = PlayerPrefs.GetInt("obd2Timeout").ToString();

		// Check for wifi and BT
		StartCoroutine(checkConnection());
		// The Bluetooth device list stays hidden until showBtDevices fills it.
		SV_listBt.SetActive(false);
	}
    public void toggleUnit() {
        Debug.Log("toggle");
        // This saves only the unit key; switchMPH handles the language-side change separately.
        if (mphToggle.isOn == false)
        {
            PlayerPrefs.SetString("unite", "kmh");
            PlayerPrefs.Save();
        }
        else {
            PlayerPrefs.SetString("unite", "mph");
            PlayerPrefs.Save();
        }
    }
	// Update is called once per frame
	void Update () {

		// BT
		if (isBTActive) {
				pingBT.color =  Color.green;
		}
		else {
				pingBT.color = Color.red;
		}
		// WIFI
		if (isWIFIActive) {
				pingWIFI.color =  Color.green;
		}
		else {
				pingWIFI.color = Color.red;
		}
		
	
	}

	//PROTOCOL

    public void generateListProto()
    {
        // A listener added inside the loop captures the foreach variable, which is a new variable
        // on each pass, so each button selects its own protocol.
        foreach (var commande in protoList) {
            // Instantiate the gameObject
            GameObject pnl = Instantiate(Resources.Load("protoPanel")) as GameObject;
            //Set the text
            pnl.transform.Find("protoBruteText").GetComponent<Text>().text = commande;
            pnl.transform.Find("protoTranslateText").GetComponent<Text>().text = getProto(commande);
            //Set the btn
            pnl.transform.Find("protoSelectButton").GetComponent<Button>().onClick.AddListener(() => {
                selectProto(commande);
            });
            //Change the parent
            pnl.transform.SetParent(protoContent.transform);
            pnl.transform.localScale = new Vector3(1f, 1f, 1f);
            
        }
    }
    public void showProto() {
        SV_proto.SetActive(true);
    }
	public void selectProto(string proto) {
        PlayerPrefs.SetString("protocol", proto);
        PlayerPrefs.Save();
        SV_proto.SetActive(false);
        protocolText.text = getProto(proto);
    }
    /// <summary>
    /// Unknown or empty commands are shown as "Auto", the same as "atsp0".
    /// </summary>
    public string getProto(string protoCommand) {
         string finalText = "Auto";
        switch (protoCommand) {
            case "atsp0":
                //Automatic (Default)
                finalText = "Auto";
                break;
            case "atsp1":
                //SAE J1850 PWM (41.6 Kbaud)
                finalText = "SAE J1850 PWM 41.6kb";
                break;
            case "atsp2":
                //SAE J1850 VPW (10.4 Kbaud)
                finalText = "SAE J1850 VPW 10.4kb";
                break;
            case "atsp3":
                //ISO 9141-2 (5 baud init, 10.4 Kbaud)
                finalText = "ISO 9141-2 low init 10.4kb";
                break;
            case "atsp4":
                //ISO 14230-4 KWP (5 baud init, 10.4 Kbaud)
                finalText = "ISO 14230-4 KWP low init 10.4kb";
                break;
            case "atsp5":
                //ISO 14230-4 KWP (fast init, 10.4 Kbaud)
                finalText = "ISO 14230-4 KWP fast init 10.4kb";
                break;
            case "atsp6":
                //ISO 15765-4 CAN (11 bit ID, 500 Kbaud)
                finalText = "ISO 15765-4 CAN 11bit 500kb";
                break;
            case "atsp7":
                //ISO 15765-4 CAN (29 bit ID, 500 Kbaud)
                finalText = "ISO 15765-4 CAN 29bit 500kb";
                break;
            case "atsp8":
                //ISO 15765-4 CAN (11 bit ID, 250 Kbaud)
                finalText = "ISO 15765-4 CAN 11bit 250kb";
                break;
            case "atsp9":
                //ISO 15765-4 CAN (29 bit ID, 250 Kbaud)
                finalText = "ISO 15765-4 CAN 29bit 250kb";
                break;
            default:
                //Automatic (Default)
                finalText = "Auto";
                break;
        } 
        return finalText;
    }
// Permet de changer la chaine de caractere en int
	public static int IntParseFast(string value)
	{
	    int result = 0;
	    for (int i = 0; i < value.Length; i++)
	    {
	        char letter = value[i];
	        // Each character is taken as a decimal digit by subtracting the code of '0' (48), with
	        // no check for sign, spaces or other characters. For "25" this gives 10*2 + 5 = 25,
	        // while "-5" or "1.5" give values unrelated to their meaning.
	        result = 10 * result + (letter - 48);
	    }
	    return result;
	}
	// Save
	public void saveOptions() {
		// An empty field keeps the stored value, so the user only needs to fill in the fields they
		// want to change.
		if ((inputIpText.text != string.Empty) && (inputIpText.text != null)) {
			PlayerPrefs.SetString("ip", inputIpText.text);
		}
		// Non-numeric or out-of-range text is not parsed and keeps the stored value, like an empty field.
		if ((inputPortText.text != string.Empty) && (inputPortText.text != null) && int.TryParse(inputPortText.text, out int port)) {
			PlayerPrefs.SetInt("port", port);
			
		}
		if ((inputToBT.text != string.Empty) && (inputToBT.text != null) && int.TryParse(inputToBT.text, out int timeout)) {
			PlayerPrefs.SetInt("timeout", timeout);
		}

		if ((inputDelay.text != string.Empty) && (inputDelay.text != null) && float.TryParse(inputDelay.text, out float cmdDelay)) {
			PlayerPrefs.SetFloat("cmdDelay", cmdDelay);
			obdNetwork.cmdDelay = cmdDelay;
		}

		if ((inputLoop.text != string.Empty) && (inputLoop.text != null) && float.TryParse(inputLoop.text, out float cmdLoop)) {
			PlayerPrefs.SetFloat("cmdLoop", cmdLoop);
			obdNetwork.cmdLoop = cmdLoop;
		}

		if ((optionTimeoutObd2InputField.text != string.Empty) && (optionTimeoutObd2InputField.text != null) && int.TryParse(optionTimeoutObd2InputField.text, out int obd2Timeout)) {
			PlayerPrefs.SetInt("obd2Timeout", obd2Timeout);
		}

	    PlayerPrefs.Save();

		//Back to main
		mainCanvas.SetActive(true);
		this.gameObject.SetActive(false);
	}
	public void cancelOptions() {
		//Back to main
		mainCanvas.SetActive(true);
		this.gameObject.SetActive(false);
	}

	// Ping checking
	public IEnumerator checkConnection() {
		// The loop runs only while this screen is active; it checks activeSelf, so a hidden parent
		// does not stop it. After the screen is hidden the coroutine ends, and Main.showOptions starts
		// it again when the screen opens.
		while (gameObject.activeSelf) {
			//WIFI
			if (Application.platform == RuntimePlatform.Android) {
				AndroidJavaClass javaCommand = new AndroidJavaClass("net.lorrara.obd2.javaCommands");
				AndroidJavaClass unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
				AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

				// The Java side reports the opposite state for Bluetooth, so its result is
				// inverted before it is shown.
				isBTActive = !javaCommand.CallStatic<bool>("blueTooth"); // La fonction retourne un booléen désactivé
				isWIFIActive = javaCommand.CallStatic<bool>("wifi",currentActivity);
			}
			

			//Delay before check
			yield return new WaitForSeconds(2);
		}
	}

	// Network mode set
	public void setWifiMode() {
		// Changer les couleurs des boutons
		wifiOptionsButton.GetComponent<Image> ().color = Color.green;
		btOptionsButton.GetComponent<Image> ().color = Color.white;
		// Afficher les parametre de mode wifi et cacher les autresw
		wifiParameters.SetActive (true);
		btParameters.SetActive (false);
		// Update du mode
		networkMode = "wifi";
		PlayerPrefs.SetString("networkMode", "wifi");
		PlayerPrefs.Save();
	}
	public void setBtMode() {
		// Changer les couleurs des boutons
		wifiOptionsButton.GetComponent<Image> ().color = Color.white;
		btOptionsButton.GetComponent<Image> ().color = Color.green;
		// Afficher les parametre de mode bt et cacher les autres
		wifiParameters.SetActive (false);
		btParameters.SetActive (true);
		// Update du mode
		networkMode = "bt";
		PlayerPrefs.SetString("networkMode", "bt");
		PlayerPrefs.Save();
	}
	public void checkMode() {
		if	(networkMode == "bt") {
			// Changer les couleurs des boutons
			wifiOptionsButton.GetComponent<Image> ().color = Color.white;
			btOptionsButton.GetComponent<Image> ().color = Color.green;
			// Ecrire dans txt
			btText.GetComponent<Text>().text = PlayerPrefs.GetString("btName");
			inputBTAddr.text = PlayerPrefs.GetString("btAddr");
			inputBTClass.text = PlayerPrefs.GetString("btClass");
			// Afficher les parametres bt
			wifiParameters.SetActive (false);
			btParameters.SetActive (true);
		}
		else if (networkMode == "wifi") {
			// Changer les couleurs des boutons
			wifiOptionsButton.GetComponent<Image> ().color = Color.green;
			btOptionsButton.GetComponent<Image> ().color = Color.white;
			// Afficher les parametre de mode wifi
			wifiParameters.SetActive (true);
			btParameters.SetActive (false);
		}
	}

	public void showBtDevices() {
		// Retrieve list of BT devices and add it to the list view
		if (Application.platform == RuntimePlatform.Android) {
			AndroidJavaClass javaCommand = new AndroidJavaClass("net.lorrara.obd2.javaCommands");
			AndroidJavaClass unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			//Retrieve var
			String result = javaCommand.CallStatic<String>("btList", currentActivity);
			//Show listview
			SV_listBt.SetActive(true);
			// Remove unuseful char from string
			result = Regex.Replace(result, "[\\[\\]\"]", string.Empty);
			result = Regex.Replace (result, " ", string.Empty);
			// Split
			string[] splitArray = Regex.Split(result, ",");

			foreach (var item in splitArray) {
				string[] res = Regex.Split(item, "@");
				// Entries with fewer than three '@' parts are skipped; any parts beyond the third
				// are ignored.
				if (res.Length < 3) {
					continue;
				}
				string name = res[0];
				string address = res[1];
				string Class = res[2];
				var pnl = Instantiate(Resources.Load("commandPanel")) as GameObject;
				// set values
				pnl.transform.Find("commandText").GetComponent<Text>().text = name;
				pnl.transform.Find("descriptText").GetComponent<Text>().text = address;
				pnl.transform.Find("helpCommandButton").transform.Find("buttonText").GetComponent<Text>().text = "Select.";
				// name, address and Class are declared inside the loop, so each button keeps its
				// own device.
				pnl.transform.Find("helpCommandButton").GetComponent<Button>().onClick.AddListener(() => {
				    selectBtDevice(name, address, Class);
				});
				// Mettre l'element dans la liste
				pnl.transform.SetParent(btListContent.transform);
				pnl.transform.localScale = new Vector3(1f, 1f, 1f);
			}
		}
	}
	public void switchMPH()
    {
		if (mphToggle.isOn) {
			//changer en miles
			mainLanguage.changeMPH();
		} else {
            //garder en km
            mainLanguage.changeKMH();
        }
    }

	public void selectBtDevice(string name, string address, string Class) {
		// Doit sauvegarder les options & checker le mode
		PlayerPrefs.SetString("btName", name);
		PlayerPrefs.SetString("btAddr", address);
		PlayerPrefs.SetString("btClass", Class);
	    PlayerPrefs.Save();
		// checkMode refreshes the Bluetooth fields from the values just saved, but only when the
		// current mode is "bt".
		checkMode();
		// Detruit la liste des instances.
		if (btListContent.transform.childCount >= 1) {
			foreach (Transform child in btListContent.transform) {
			    Destroy(child.gameObject);
			}
		}
		// The "commandPanel" prefab loaded through Resources can be unloaded once no panel uses it
		// any longer.
		Resources.UnloadUnusedAssets();
		SV_listBt.SetActive(false);
	}
}
