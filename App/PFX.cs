/// <summary>
/// Particle effect ids registered in PFXData; NONE is skipped.
/// </summary>
public enum PFX { NONE };

/// <summary>
/// Numbered from 0 with no gaps, as FXParticles casts each index.
/// </summary>
public enum PFXCategory { };
