using UnityEngine;

/// <summary>
/// Shows a two-digit number with two sprites, picking frames named "d" plus a digit. SetNumber(-1)
/// hides both digits. Values of 100 and above show 99.
/// </summary>
public class RollerRow : MonoBehaviour 
{
	public tk2dSprite s1;
	public tk2dSprite s2;
	
	public void SetNumber( int number )	{
		// -1 hides both sprites; any other value makes them visible and redraws them.
		if ( number == -1 ) {
			s1.gameObject.SetActive(false);
			s2.gameObject.SetActive(false);
		} else {
			s1.gameObject.SetActive(true);
			s2.gameObject.SetActive(true);
			
			int	dig1 = Digit1( number );
			int dig2 = Digit2( number );
	
			SetDigit( s1, dig1 );
			SetDigit( s2, dig2 );
		}
	}

	void OnEnable()	{	}
	
	void Start()	{	}
	
	/// <summary>
	/// Tens digit: 47 gives 4, 7 gives 0, and 150 gives 9.
	/// </summary>
	int Digit1( int num )	{
		if ( num >= 100 ) return 9;
		if ( num >= 10 ) return num / 10;
		return 0;
	}
	/// <summary>
	/// Units digit: 47 gives 47 − 40 = 7, and 150 gives 9.
	/// </summary>
	int Digit2( int num )	{
		if ( num >= 100 ) return 9;
		if ( num >= 10 ) return num - 10 * (num/10);
		return num;
	}
	
	/// <summary>
	/// Digits outside 0–9, such as a negative units value, use the frame "dc" instead.
	/// </summary>
	void SetDigit( tk2dSprite sp, int num )	{
		if( sp == null ) return;
		
		string frameFormat = "d{0}";
		string frameName;
	
		if ( num >= 0 && num <= 9 ) {
			frameName = string.Format( frameFormat, num );		
		} else {
			frameName = string.Format( frameFormat, "c" );		
		}
			
		// The sprite's object name holds the last frame set, so SetSprite runs only when the digit
		// changes.
		if ( ! sp.name.Equals( frameName ) ) {
			sp.name = frameName;
			sp.SetSprite( frameName );
		}
	}
}
