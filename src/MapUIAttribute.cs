/*
 * Describes a map UI class: its prefab path, management flags and order.
 */
using System;


public class MapUIAttribute : Attribute
{
	public Type Type;
	public string PrefabPath;
	public bool IsManaged;
	public bool NonManagedSetting;
	public bool IsPrevMapUIHide;
	/// <summary>
	/// Defaults to 20.
	/// </summary>
	public int Order = 20;
}
