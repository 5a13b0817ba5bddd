/*
 * Loads key=value localisation strings from a text resource into one shared dictionary and offers
 * text helpers. SetLanguage must run before S can return strings. The duration helpers format
 * seconds, and the width helpers measure TextMesh glyph widths to wrap or trim text.
 */
using System;
using System.IO;
using System.Text; 
using System.Collections.Generic;

using UnityEngine;

public class Str
{
	private Dictionary<string, string> dictionary;
	
	public Str() {}
	
	//--------------------------------------------------------
	// Set language file
	
	static Str instance = null;
	
	public static TLang DefaultLanguage()
	{
		var language = TLang.en;
		if ( Application.systemLanguage == SystemLanguage.Russian )
		{
			language = TLang.ru;
		}
		return language;
	}
	
	public static void SetLanguage( TLang language )
	{
		// The instance is created once. Later calls clear and refill the same dictionary, so a
		// missing asset leaves it empty.
		if ( instance == null )
		{
			instance = new Str();	
			instance.dictionary = new Dictionary<string, string>( 50 );
		}
		
		instance.dictionary.Clear();
		
		// For example, TLang.ru loads the resource named strings_ru.
		var assetname = "strings_" + language.ToString();
		
		var tasset = (TextAsset)Resources.Load( assetname, typeof(TextAsset) ); 
		if ( tasset == null )
		{
			Debug.Log( assetname + " not found or not readable" );
			return;
		}
				
		var reader = new StringReader( tasset.text );
		string line;		
		var key = string.Empty;
		var val = string.Empty;
		
		while ( (line = reader.ReadLine()) != null )
		{
			if ( ParseLangStr( line, out key, out val ) )
			{
				// A repeated key keeps the last value.
				instance.dictionary[ key ] = val;
			}
		}
	}

	/// <summary>
	/// Returns true only for a line with text before its first '='. Lines starting with ## are
	/// rejected, as are lines where '=' is missing or at index 0. A literal backslash-n in the
	/// value becomes a newline before the final trim.
	/// </summary>
	public static bool ParseLangStr( string txt, out string key, out string val, bool replaceControlSymb = true )
	{
		key = string.Empty;
		val = string.Empty;
		txt = txt.Trim();
		
		// skip comments and whitespace
		if ( txt.StartsWith( "##" ) )
		{ 
			return false;
		}
		var pos = txt.IndexOf( '=' );
		if ( pos <= 0 ) 
		{
			return false;
		}
		else
		{
			key = txt.Substring( 0, pos ).Trim(); // from the zero pos to pos-1
			if ( key.Length <= 0 ) 
			{
				return false;
			}
			val = txt.Substring( pos + 1 );

			if ( replaceControlSymb )
			{
				val = val.Replace( "\\n", "\n" );
			}
			
			val = val.Trim();
			return true;
		}
	}
	
	//--------------------------------------------------------
	// Returns string with resource id trimmed
	public static string SS( string sid )
	{
		return sid;
	}
	
	
	//--------------------------------------------------------
	// Returns string with resource id
	public static string S( string sid )
	{
		if ( instance == null )
		{
			Debug.LogError( "Str class is not initialized yet, use open first" );
			return string.Empty;
		}
		
		// A missing key is logged and gives an empty string.
		if ( !instance.dictionary.ContainsKey( sid ) )
		{
			Debug.LogError( "Doesn't contain key: '" + sid + "'" );
			return string.Empty;
		}
		
		return instance.dictionary[ sid ];
	}
	
	
	//--------------------------------------------------------
	public static string SecondToString( float ss )
	{
		// For example, 3725 seconds gives min 62 and hours 1, so the result is "01h 02m". 75
		// seconds gives "01m 15s".
		var min = (int)(ss / 60);
		var hours = min / 60;
		
		if ( hours > 0 )
		{
			return string.Format( "{0:00}h {1:00}m", hours, min % 60 );
		}
		
		if ( min > 0 )
		{
			return string.Format( "{0:00}m {1:00}s", min % 60, ss % 60 );
		}
		
		return string.Format( "{0:00}s", ss % 60 );
	}
	
	public static string SecondToStringWithColons( int ss )
	{
		// For example, 3725 gives "01:02:05" and 45 gives "00:45".
		var min = ss / 60;
		var hours = min / 60;
		
		if ( hours > 0 )
		{
			return string.Format( "{0:00}:{1:00}:{2:00}", hours, min % 60, ss % 60 );
		}
		
		if ( min > 0 )
		{
			return string.Format( "{0:00}:{1:00}", min % 60, ss % 60 );
		}
		
		return string.Format( "00:{0:00}", ss );
	}
	
	/// <summary>
	/// Requests the glyphs first so that GetCharacterInfo finds them, then sums glyph widths and
	/// scales the total by characterSize. WordWrap and TrimText convert a width back with the
	/// reciprocal factor.
	/// </summary>
	public static float TextWidth( string text, TextMesh tm )
	{
		float width = 0;
		
		tm.font.RequestCharactersInTexture( text, tm.fontSize, tm.fontStyle );
		foreach( char c in text ) 
		{
			CharacterInfo ch_info;
			tm.font.GetCharacterInfo( c, out ch_info, tm.fontSize, tm.fontStyle );
			width += ch_info.width;
		}
		return tm.characterSize * width * 0.1f / 0.26041666f;
	}
	
	public static string WordWrap( string text, TextMesh tm, float width )
	{
		var output = new StringBuilder();
		tm.font.RequestCharactersInTexture( text, tm.fontSize, tm.fontStyle );
		
		width *= 2.6041665f / tm.characterSize;
		
		int i = 0;
		// Each pass adds glyphs from i until the width is reached. If text remains, it backs up to
		// the last whitespace, drops trailing spaces, appends the line with a newline and skips
		// the leading whitespace of the next line. A word with no space is cut at the width.
		while ( i < text.Length ) 
		{
			int wrapAt = i;
			float w = 0;
			
			while ( w < width && wrapAt < text.Length ) 
			{
				CharacterInfo ch_info;
				tm.font.GetCharacterInfo( text[wrapAt], out ch_info, tm.fontSize, tm.fontStyle );
				w += ch_info.width;
				wrapAt++;
			}
			
			if ( w >= width && (wrapAt < text.Length  || i < text.Length - 1) ) 
			{
				if ( wrapAt == text.Length ) // string like "20hours" (no spaces) too long for width - so just skip it
				{
					wrapAt --;
				}
				
				int lastSpace = wrapAt - i;
				while ( lastSpace >= 0 && !Char.IsWhiteSpace( text[i + lastSpace] ) ) 
				{
					lastSpace --;
				}
				
				if ( lastSpace >= 0 ) 
				{
					while ( lastSpace >= 0 && Char.IsWhiteSpace( text[i + lastSpace] ) ) 
					{
						lastSpace --;
					}
					lastSpace++;
				}
				else
				{
					lastSpace = wrapAt - i; // no spaces found so cut word beyound the lenght
				}
				
				output.Append( text, i, lastSpace );
				output.Append( Environment.NewLine );
				
				i += lastSpace;
				
				while ( i < text.Length && Char.IsWhiteSpace( text[i] ) ) 
				{
					i ++;
				}
			} 
			else 
			{
				// Last line of the text that fits entirely
				output.Append( text, i, wrapAt - i );
				i = wrapAt;
			}
		}
		return output.ToString();
	}
	
	public static string TrimText( string text, TextMesh tm, float width, string trimStr = ".." )
	{
		tm.font.RequestCharactersInTexture( text, tm.fontSize, tm.fontStyle );
		
		// The width left after reserving room for trimStr is converted into glyph units with the
		// inverse of TextWidth's scale.
		width = (width - Str.TextWidth( trimStr, tm )) * 0.26041666f * 10 / tm.characterSize;
		
		int i = 0;
		float w = 0;
		foreach( char c in text ) 
		{
			CharacterInfo ch_info;
			tm.font.GetCharacterInfo( c, out ch_info, tm.fontSize, tm.fontStyle );
			w += ch_info.width;
			if ( w > width ) 
			{
				// i counts the glyphs before the one that overflows. Text that fits is returned
				// unchanged.
				return text.Substring( 0, i ) + trimStr;
			}
			i++;
		}
		return text;
	}
	
	/// <summary>
	/// Counts the '\n' characters plus one, so an empty string gives 1.
	/// </summary>
	public static int TextLines( string text )
	{
		var lines = 1;

		foreach( char c in text ) 
		{
			if ( c == '\n') lines ++;
		}
	
		return lines;
	}
}
