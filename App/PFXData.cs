using UnityEngine;

/// <summary>
/// Contains the ParticleFX data for registering
/// </summary>
public static class PFXData {
	
	/// <summary>
	/// Register the ParticleFX
	/// </summary>
	public static void RegisterParticleEffects()
	{
	}
}
