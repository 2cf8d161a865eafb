// Plain stand-in of the Unity engine: this machine as the platform and device, and the calls that would leave the game (OpenURL, Social) logged instead.
using System.Runtime.InteropServices;

namespace UnityEngine {
	public enum RuntimePlatform {
		OSXPlayer,
		WindowsPlayer,
		LinuxPlayer,
		IPhonePlayer,
		Android
	}

	public enum DeviceType {
		Desktop
	}

	public static partial class Application {
		public static RuntimePlatform platform {
			get {
				if(RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
					return RuntimePlatform.WindowsPlayer;
				if(RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
					return RuntimePlatform.OSXPlayer;
				return RuntimePlatform.LinuxPlayer;
			}
		}

		public static void OpenURL(string url) {
			Debug.Log("Application.OpenURL: " + url);
		}
	}

	public static class SystemInfo {
		public static DeviceType deviceType {
			get { return DeviceType.Desktop; }
		}

		public static string operatingSystem {
			get { return RuntimeInformation.OSDescription; }
		}
	}

	public static class Social {
		public static void ShowAchievementsUI() {
			Debug.Log("Social.ShowAchievementsUI");
		}
	}
}
