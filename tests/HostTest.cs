using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's stand-in is static: one test at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Each test starts the app on a phone with nothing stored, through the host's scene.
public abstract class HostTest
{
	protected HostTest ()
	{
		PlayerPrefs.file = Path.GetTempFileName ();
		Screen.orientation = ScreenOrientation.Portrait;
		Input.deviceOrientation = DeviceOrientation.Unknown;
	}

	protected static void start ()
	{
		Scene.build ();
		Engine.frame ();
	}

	protected static void run (params string[] lines)
	{
		foreach (string line in lines) {
			Scene.run (line);
		}
	}

	protected static GameObject get (string name)
	{
		return Engine.scene.First (o => o.name == name);
	}

	protected static string text (string name)
	{
		return get (name).GetComponent<Text> ().text;
	}
}
