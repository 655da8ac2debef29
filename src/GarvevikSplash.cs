/// <summary>
/// The framework's splash scenes; each name is the scene that GarvevikSystem loads.
/// </summary>
public enum GarvevikSplash {
	None,
	Splash2_Black_v,
	Splash4_White_v,
}
