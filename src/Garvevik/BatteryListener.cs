using UnityEngine;

namespace Garvevik
{
	/// <summary>
	/// 電源状態 Listener
	/// </summary>
	public class BatteryListener : MonoBehaviour, IInitializable {
		/// <summary>
		/// Battery state
		/// </summary>
		enum BatteryIsCharging{
			/// <summary>
			/// Not Charging.
			/// </summary>
			NotCharging,
			/// <summary>
			/// Charging.
			/// </summary>
			Charging
		}
		
		/// <summary>
		/// Initialize this instance.
		/// </summary>
		public void Init(){
			// The native side calls back by GameObject name and method name, so renaming this
			// object or the two methods below breaks the callbacks.
			Native.InitBatteryListener(this.gameObject.name,
			                 "OnBatteryLevelChanged",
			                 "OnBatteryStateChanged");
		}
		
		/// <summary>
		/// Raises the battery level changed event.
		/// </summary>
		/// <param name="param">Parameter.</param>
		public void OnBatteryLevelChanged(string param) {
			// Both callbacks only log the parameter and the current native state and level.
			Debug.Log ("OnBatteryLevelChanged " + param);

			Debug.Log ("GetBatteryState " + Native.GetBatteryState () + "    GetBatteryLevel " + Native.GetBatteryLevel ());
		}

		/// <summary>
		/// Raises the battery state changed event.
		/// </summary>
		/// <param name="param">Parameter.</param>
		public void OnBatteryStateChanged(string param) {
			Debug.Log ("OnBatteryStateChanged " + param);

			Debug.Log ("GetBatteryState " + Native.GetBatteryState () + "    GetBatteryLevel " + Native.GetBatteryLevel ());

			// The native state string is compared with the enum name, so the enum member names
			// must match what the native side sends.
			if (BatteryIsCharging.Charging.ToString().Equals(param)) {
			}
		}
	}
}
