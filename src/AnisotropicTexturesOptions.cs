/// <summary>
/// Three anisotropic texture settings: off, high, or forced.
/// </summary>
public enum AnisotropicTexturesOptions
{
	Off,
	High,
	Forced
}
