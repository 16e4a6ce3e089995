/// <summary>
/// Callback that receives an error code and a message, both as strings.
/// </summary>
public delegate void PostEventHandler(string errorcode, string message);
