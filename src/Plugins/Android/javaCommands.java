package net.lorrara.obd2;

import android.app.Activity;
import android.bluetooth.BluetoothAdapter;
import android.bluetooth.BluetoothDevice;
import android.content.Context;
import android.net.wifi.WifiManager;
import java.util.ArrayList;
import java.util.List;

// Called from mainOptions through AndroidJavaClass, on Android only.
public class javaCommands {
	// Vrai quand le Bluetooth est éteint ou absent
	public static boolean blueTooth() {
		BluetoothAdapter adapter = BluetoothAdapter.getDefaultAdapter();
		return adapter == null || !adapter.isEnabled();
	}

	public static boolean wifi(Activity activity) {
		WifiManager wifi = (WifiManager) activity.getApplicationContext().getSystemService(Context.WIFI_SERVICE);
		return wifi != null && wifi.isWifiEnabled();
	}

	// [nom@adresse@classe, ...]
	public static String btList(Activity activity) {
		List<String> devices = new ArrayList<String>();
		BluetoothAdapter adapter = BluetoothAdapter.getDefaultAdapter();
		if (adapter != null) {
			for (BluetoothDevice device : adapter.getBondedDevices()) {
				devices.add(device.getName() + "@" + device.getAddress() + "@" + device.getBluetoothClass().getDeviceClass());
			}
		}
		return devices.toString();
	}
}
