/// <summary>
/// The share action that SNSShare runs once its image file exists.
/// </summary>
public delegate void SNSShareDelegate();
