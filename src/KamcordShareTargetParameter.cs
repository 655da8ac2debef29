/// <summary>
/// The four Kamcord share targets chosen in the Kamcord test scene.
/// </summary>
public struct KamcordShareTargetParameter {
	public Kamcord.ShareTarget[] target;
}
