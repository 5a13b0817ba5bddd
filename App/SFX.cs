/// <summary>
/// Sound effect ids registered in SFXData; None plays nothing.
/// </summary>
public enum SFX { None, ButtonPress, DialogOpen, DialogClose, Tick };

/// <summary>
/// Numbered from 0 with no gaps: FXSound creates one category per name, cast from its index.
/// </summary>
public enum SFXCategory { UI };
