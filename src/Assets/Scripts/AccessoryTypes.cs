/// <summary>
/// Lists three accessory categories, Head, Face and PV, valued 0 to 2.
/// </summary>
public enum AccessoryTypes {
	Head,
	Face,
	PV,
}
