using UnityEngine;

namespace Garvevik
{
	/// <summary>
	/// The framework's frame-rate display; the sample scene adds it (nothing is drawn here).
	/// </summary>
	public class FPSDisplay : MonoBehaviour
	{
	}
}
