using System.Collections.Generic; //we need this for using the List type

/// <summary>
/// Callback giving an error code, message and the fetched score list.
/// </summary>
public delegate void GetInfoEventHandler(string errorcode, string message, List<Score> lstScore);
