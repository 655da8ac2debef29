/// <summary>
/// A Facebook feed request kept by SNSShare until the login finishes.
/// </summary>
public class FBShareParameter {
	public string link;
	public string linkName;
	public string linkCaption;
	public string linkDesc;
	public string imageURL;
}
