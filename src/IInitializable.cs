/// <summary>
/// A framework component that GarvevikSystem adds by name and then initializes.
/// </summary>
public interface IInitializable {
	void Init();
}
