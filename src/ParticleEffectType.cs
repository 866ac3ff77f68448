/// <summary>
/// Single-member enum, so TeamCapture_Game is also the default value 0.
/// </summary>
public enum ParticleEffectType
{
	TeamCapture_Game
}
