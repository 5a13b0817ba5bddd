/// <summary>
/// Languages of the strings files, named "strings_" + language.
/// </summary>
public enum TLang { en, ru };
