// Stands in for the UI library's atlas and font assets (UIAtlas, UIFont): a name and the variant that replaces it.
using UnityEngine;

public class UIAtlas : Object
{
	public UIAtlas replacement;
}

public class UIFont : Object
{
	public UIFont replacement;
}
