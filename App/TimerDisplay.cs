/*
 * Draws a time value as a row of tk2d digit sprites with an optional minus sign, and can recolour,
 * fade or blink those sprites. The UpdateDisplay methods turn a BaseTimer's TimeSpans or a float
 * of seconds into hours, minutes, seconds and milliseconds and pass them to SetDisplay. SetDisplay
 * splits each value into two digits with Digit1 and Digit2 and hands each digit to SetDigit.
 * SetDisplay and SetEditor share the p_ digit caches, so a sprite is swapped only when its digit
 * changes. The sign is tracked in p_minus and in the transform's x offset: EnableMinus resets that
 * offset, and SetDisplay moves it by 2.5 on each sign change.
 */
using UnityEngine;
using System;

public class TimerDisplay : MonoBehaviour
{
	/// <summary>
	/// The colour, blink and set methods skip any of these left null. SetDisplay and SetEditor also
	/// skip a whole pair unless both of its digits are assigned.
	/// </summary>
	public tk2dSprite minus;
	public tk2dSprite d1;
	public tk2dSprite d2;
	public tk2dSprite d3;
	public tk2dSprite h1;
	public tk2dSprite h2;
	public tk2dSprite hc;
	public tk2dSprite m1;
	public tk2dSprite m2;
	public tk2dSprite mc;
	public tk2dSprite s1;
	public tk2dSprite s2;
	public tk2dSprite md;
	public tk2dSprite ms1;
	public tk2dSprite ms2;
	
	/// <summary>
	/// Sign last shown by SetDisplay. It is compared with the requested sign so the minus is
	/// toggled and the display shifted only on a change.
	/// </summary>
	private bool p_minus;
	
	/// <summary>
	/// Last digit written to each sprite. The value -1 matches no digit 0 to 9, so the first
	/// SetDisplay call draws every digit.
	/// </summary>
	private int p_h1 = -1;
	private int p_h2 = -1;
	private int p_m1 = -1;
	private int p_m2 = -1;
	private int p_s1 = -1;
	private int p_s2 = -1;
	private int p_ms1 = -1;
	private int p_ms2 = -1;
	
	/// <summary>
	/// When true, UpdateDisplay switches to the minus-signed past time as soon as the timer is
	/// Done, instead of waiting for kTimerBlinkTime.
	/// </summary>
	public bool cancelBlinking=false;
	/// <summary>
	/// When true, SetDisplay toggles the minus sprite without moving the display sideways.
	/// </summary>
	public bool cancelMinusAlign=false;
	
	/// <summary>
	/// The minus is shown or hidden, but p_minus is not set to enable. So after EnableMinus(true),
	/// a later SetDisplay(true, ...) still sees a sign change and shifts the display once by 2.5.
	/// </summary>
	public void EnableMinus(bool enable)
	{
		minus.gameObject.SetActive(enable);
		// This snaps x back to 0 whatever enable is, the place of a time without a minus, so
		// p_minus is cleared to match and the next sign flip in SetDisplay shifts from there.
		transform.localPosition=new Vector3(0, transform.localPosition.y, transform.localPosition.z);
		p_minus=false;
	}
	
	/// <summary>
	/// Sets every assigned sprite to c at once, including sprites SetDisplay never draws, such as
	/// d1 to d3 and md.
	/// </summary>
	public void ColorDisplay(Color c)
	{
		if (minus != null) minus.color=c;
		if (d1 != null) d1.color=c;
		if (d2 != null) d2.color=c;
		if (d3 != null) d3.color=c;
		if (h1 != null) h1.color=c;
		if (h2 != null) h2.color=c;
		if (hc != null) hc.color=c;
		if (m1 != null) m1.color=c;
		if (m2 != null) m2.color=c;
		if (mc != null) mc.color=c;
		if (s1 != null) s1.color=c;
		if (s2 != null) s2.color=c;
		if (md != null) md.color=c;
		if (ms1 != null) ms1.color=c;
		if (ms2 != null) ms2.color=c;
	}
	
	/// <summary>
	/// Covers the same sprites as ColorDisplay(c), but each one gets its own GoKit tween to c over
	/// deltaTime seconds, removed from Go once done. Calling this again while tweens run adds
	/// further tweens on the same sprites.
	/// </summary>
	public void ColorDisplay(Color c, float deltaTime)
	{
		if (minus != null)		Go.addTween(new GoTween(minus,	deltaTime, new GoTweenConfig().colorProp("color", c, false)) { autoRemoveOnComplete = true });
		if (d1 != null)		Go.addTween(new GoTween(d1,	deltaTime, new GoTweenConfig().colorProp("color", c, false)) { autoRemoveOnComplete = true });
		if (d2 != null)		Go.addTween(new GoTween(d2,	deltaTime, new GoTweenConfig().colorProp("color", c, false)) { autoRemoveOnComplete = true });
		if (d3 != null)		Go.addTween(new GoTween(d3,	deltaTime, new GoTweenConfig().colorProp("color", c, false)) { autoRemoveOnComplete = true });
		if (h1 != null)		Go.addTween(new GoTween(h1,	deltaTime, new GoTweenConfig().colorProp("color", c, false)) { autoRemoveOnComplete = true });
		if (h2 != null)		Go.addTween(new GoTween(h2,	deltaTime, new GoTweenConfig().colorProp("color", c, false)) { autoRemoveOnComplete = true });
		if (hc != null)		Go.addTween(new GoTween(hc,	deltaTime, new GoTweenConfig().colorProp("color", c, false)) { autoRemoveOnComplete = true });
		if (m1 != null)		Go.addTween(new GoTween(m1,	deltaTime, new GoTweenConfig().colorProp("color", c, false)) { autoRemoveOnComplete = true });
		if (m2 != null)		Go.addTween(new GoTween(m2,	deltaTime, new GoTweenConfig().colorProp("color", c, false)) { autoRemoveOnComplete = true });
		if (mc != null)		Go.addTween(new GoTween(mc,	deltaTime, new GoTweenConfig().colorProp("color", c, false)) { autoRemoveOnComplete = true });
		if (s1 != null)		Go.addTween(new GoTween(s1,	deltaTime, new GoTweenConfig().colorProp("color", c, false)) { autoRemoveOnComplete = true });
		if (s2 != null)		Go.addTween(new GoTween(s2,	deltaTime, new GoTweenConfig().colorProp("color", c, false)) { autoRemoveOnComplete = true });
		if (md != null)		Go.addTween(new GoTween(md,	deltaTime, new GoTweenConfig().colorProp("color", c, false)) { autoRemoveOnComplete = true });
		if (ms1 != null)		Go.addTween(new GoTween(ms1,deltaTime, new GoTweenConfig().colorProp("color", c, false)) { autoRemoveOnComplete = true });
		if (ms2 != null)		Go.addTween(new GoTween(ms2,deltaTime, new GoTweenConfig().colorProp("color", c, false)) { autoRemoveOnComplete = true });
	}
	
	/// <summary>
	/// Highlights one field: part 2 colours the hours, 1 the minutes and 0 the seconds with c2, and
	/// every other field gets c1. Colons always take c1, and any other part value leaves all fields
	/// in c1. Minus, d, md and ms sprites are not touched.
	/// </summary>
	public void ColorEditor(Color c1, Color c2, int part)
	{
		Color cLocal=c1;
		
		if (part==2) cLocal=c2;
		else cLocal=c1;
		
		if (h1 != null)		h1.color=cLocal;
		if (h2 != null)		h2.color=cLocal;
		if (hc != null)		hc.color=c1;
		
		if (part==1) cLocal=c2;
		else cLocal=c1;

		if (m1 != null)		m1.color=cLocal;
		if (m2 != null)		m2.color=cLocal;
		if (mc != null)		mc.color=c1;
		
		if (part==0) cLocal=c2;
		else cLocal=c1;
		if (s1 != null)		s1.color=cLocal;
		if (s2 != null)		s2.color=cLocal;
	}
	
	/// <summary>
	/// Runs one blink per sprite: each listed sprite is set to c1, then a GoKit chain fades it to
	/// c2 over half of deltaTime and back to c1 over the other half. md, ms1 and ms2 are not in the
	/// list, so they keep their colour.
	/// </summary>
	public void BlinkDisplay(Color c1, Color c2, float deltaTime)
	{
		if (minus != null)
		{
			minus.color=c1;
			var tweenz = new GoTweenChain( new GoTweenCollectionConfig() );
			tweenz.append( new GoTween( minus, deltaTime / 2.0f, new GoTweenConfig().colorProp( "color", c2 ) ) );
			tweenz.append( new GoTween( minus, deltaTime / 2.0f, new GoTweenConfig().colorProp( "color", c1 ) ) );
			tweenz.autoRemoveOnComplete = true;
			tweenz.play();
		}
		if (d1 != null)
		{
			d1.color=c1;
			var tweenz = new GoTweenChain( new GoTweenCollectionConfig() );
			tweenz.append( new GoTween( d1, deltaTime / 2.0f, new GoTweenConfig().colorProp( "color", c2 ) ) );
			tweenz.append( new GoTween( d1, deltaTime / 2.0f, new GoTweenConfig().colorProp( "color", c1 ) ) );
			tweenz.autoRemoveOnComplete = true;
			tweenz.play();
		}
		if (d2 != null)
		{
			d2.color=c1;
			var tweenz = new GoTweenChain( new GoTweenCollectionConfig() );
			tweenz.append( new GoTween( d2, deltaTime / 2.0f, new GoTweenConfig().colorProp( "color", c2 ) ) );
			tweenz.append( new GoTween( d2, deltaTime / 2.0f, new GoTweenConfig().colorProp( "color", c1 ) ) );
			tweenz.autoRemoveOnComplete = true;
			tweenz.play();
		}
		if (d3 != null)
		{
			d3.color=c1;
			var tweenz = new GoTweenChain( new GoTweenCollectionConfig() );
			tweenz.append( new GoTween( d3, deltaTime / 2.0f, new GoTweenConfig().colorProp( "color", c2 ) ) );
			tweenz.append( new GoTween( d3, deltaTime / 2.0f, new GoTweenConfig().colorProp( "color", c1 ) ) );
			tweenz.autoRemoveOnComplete = true;
			tweenz.play();
		}
		if (h1 != null)
		{
			h1.color=c1;
			var tweenz = new GoTweenChain( new GoTweenCollectionConfig() );
			tweenz.append( new GoTween( h1, deltaTime / 2.0f, new GoTweenConfig().colorProp( "color", c2 ) ) );
			tweenz.append( new GoTween( h1, deltaTime / 2.0f, new GoTweenConfig().colorProp( "color", c1 ) ) );
			tweenz.autoRemoveOnComplete = true;
			tweenz.play();
		}
		if (h2 != null)
		{
			h2.color=c1;
			var tweenz = new GoTweenChain( new GoTweenCollectionConfig() );
			tweenz.append( new GoTween( h2, deltaTime / 2.0f, new GoTweenConfig().colorProp( "color", c2 ) ) );
			tweenz.append( new GoTween( h2, deltaTime / 2.0f, new GoTweenConfig().colorProp( "color", c1 ) ) );
			tweenz.autoRemoveOnComplete = true;
			tweenz.play();
		}
		if (hc != null)
		{
			hc.color=c1;
			var tweenz = new GoTweenChain( new GoTweenCollectionConfig() );
			tweenz.append( new GoTween( hc, deltaTime / 2.0f, new GoTweenConfig().colorProp( "color", c2 ) ) );
			tweenz.append( new GoTween( hc, deltaTime / 2.0f, new GoTweenConfig().colorProp( "color", c1 ) ) );
			tweenz.autoRemoveOnComplete = true;
			tweenz.play();
		}
		if (m1 != null)
		{
			m1.color=c1;
			var tweenz = new GoTweenChain( new GoTweenCollectionConfig() );
			tweenz.append( new GoTween( m1, deltaTime / 2.0f, new GoTweenConfig().colorProp( "color", c2 ) ) );
			tweenz.append( new GoTween( m1, deltaTime / 2.0f, new GoTweenConfig().colorProp( "color", c1 ) ) );
			tweenz.autoRemoveOnComplete = true;
			tweenz.play();
		}
		if (m2 != null)
		{
			m2.color=c1;
			var tweenz = new GoTweenChain( new GoTweenCollectionConfig() );
			tweenz.append( new GoTween( m2, deltaTime / 2.0f, new GoTweenConfig().colorProp( "color", c2 ) ) );
			tweenz.append( new GoTween( m2, deltaTime / 2.0f, new GoTweenConfig().colorProp( "color", c1 ) ) );
			tweenz.autoRemoveOnComplete = true;
			tweenz.play();
		}
		if (mc != null)
		{
			mc.color=c1;
			var tweenz = new GoTweenChain( new GoTweenCollectionConfig() );
			tweenz.append( new GoTween( mc, deltaTime / 2.0f, new GoTweenConfig().colorProp( "color", c2 ) ) );
			tweenz.append( new GoTween( mc, deltaTime / 2.0f, new GoTweenConfig().colorProp( "color", c1 ) ) );
			tweenz.autoRemoveOnComplete = true;
			tweenz.play();
		}
		if (s1 != null)
		{
			s1.color=c1;
			var tweenz = new GoTweenChain( new GoTweenCollectionConfig() );
			tweenz.append( new GoTween( s1, deltaTime / 2.0f, new GoTweenConfig().colorProp( "color", c2 ) ) );
			tweenz.append( new GoTween( s1, deltaTime / 2.0f, new GoTweenConfig().colorProp( "color", c1 ) ) );
			tweenz.autoRemoveOnComplete = true;
			tweenz.play();
		}
		if (s2 != null)
		{
			s2.color=c1;
			var tweenz = new GoTweenChain( new GoTweenCollectionConfig() );
			tweenz.append( new GoTween( s2, deltaTime / 2.0f, new GoTweenConfig().colorProp( "color", c2 ) ) );
			tweenz.append( new GoTween( s2, deltaTime / 2.0f, new GoTweenConfig().colorProp( "color", c1 ) ) );
			tweenz.autoRemoveOnComplete = true;
			tweenz.play();
		}
	}

	public void SetDisplay(bool aminus,int d, int h, int m, int s, int ms)
	{
		// Hours above 99 cannot fit in two digits. So the whole time is pinned at 99 hours, 59
		// minutes and 59 seconds, rather than showing capped digits of the real time.
		if (h >= 100)
		{
			h=99;
			m=59;
			s=59;
			ms=99;
		}
		// The shift is relative: showing the minus adds 2.5 to x and hiding it subtracts 2.5, so a
		// round trip returns to the start. If minus is null, p_minus still changes but nothing
		// moves.
		if (p_minus != aminus)
		{
			p_minus=aminus;
			if (minus != null)
			{
				minus.gameObject.SetActive(aminus);
				if (!cancelMinusAlign)
				{
					Vector3 posLocal=transform.localPosition;
					if (aminus) transform.localPosition=new Vector3(posLocal.x+2.5f,posLocal.y,posLocal.z);
					else transform.localPosition=new Vector3(posLocal.x-2.5f,posLocal.y,posLocal.z);
				}
			}
		}
		if (h1 != null && h2 != null)
		{
			int localh1=Digit1(h);
			int localh2=Digit2(h);
			if (p_h1 != localh1) { SetDigit(h1,localh1); p_h1=localh1; }
			if (p_h2 != localh2) { SetDigit(h2,localh2); p_h2=localh2; }
		}
		if (m1 != null && m2 != null)
		{
			int localm1=Digit1(m);
			int localm2=Digit2(m);
			if (p_m1 != localm1) { SetDigit(m1,localm1); p_m1=localm1; }
			if (p_m2 != localm2) { SetDigit(m2,localm2); p_m2=localm2; }
		}
		if (s1 != null && s2 != null)
		{
			int locals1=Digit1(s);
			int locals2=Digit2(s);
			if (p_s1 != locals1) { SetDigit(s1,locals1); p_s1=locals1; }
			if (p_s2 != locals2) { SetDigit(s2,locals2); p_s2=locals2; }
		}
		if (ms1 != null && ms2 != null)
		{
			// ms holds milliseconds from 0 to 999, and dividing by 10 gives hundredths. For
			// example, 234 ms becomes 23, drawn as 2 and 3.
			int localms1=Digit1(ms/10);
			int localms2=Digit2(ms/10);
			if (p_ms1 != localms1) { SetDigit(ms1,localms1); p_ms1=localms1; }
			if (p_ms2 != localms2) { SetDigit(ms2,localms2); p_ms2=localms2; }
		}
	}
	
	/// <summary>
	/// Takes single digits instead of whole values and writes them through the same caches as
	/// SetDisplay. Switching between the two therefore still redraws only changed digits. A digit
	/// outside 0 to 9 is drawn by SetDigit as the dc sprite.
	/// </summary>
	public void SetEditor(int hh1, int hh2, int mm1, int mm2, int ss1, int ss2)
	{
		if (h1 != null && h2 != null)
		{
			if (p_h1 != hh1) { SetDigit(h1,hh1); p_h1=hh1; }
			if (p_h2 != hh2) { SetDigit(h2,hh2); p_h2=hh2; }
		}
		if (m1 != null && m2 != null)
		{
			if (p_m1 != mm1) { SetDigit(m1,mm1); p_m1=mm1; }
			if (p_m2 != mm2) { SetDigit(m2,mm2); p_m2=mm2; }
		}
		if (s1 != null && s2 != null)
		{
			if (p_s1 != ss1) { SetDigit(s1,ss1); p_s1=ss1; }
			if (p_s2 != ss2) { SetDigit(s2,ss2); p_s2=ss2; }
		}
	}
	
	public void UpdateDisplay(BaseTimer timer)
	{
		if (timer == null) return;
		// A Done timer shows displayPast with the minus once displayPast reaches
		// TimerEngine.kTimerBlinkTime seconds, or at once if cancelBlinking is set. Before that,
		// and in every other state, display is shown without the minus.
		if ((timer.state==TimerState.Done) && ((timer.displayPast.TotalSeconds>=TimerEngine.kTimerBlinkTime) || cancelBlinking))
		{
			// (int)TotalHours keeps hours past 23: for example, 27.5 hours gives 27, where Hours
			// would wrap at 24. Minutes, Seconds and Milliseconds are the parts within the hour.
			SetDisplay(true,0,(int)timer.displayPast.TotalHours,timer.displayPast.Minutes,timer.displayPast.Seconds,timer.displayPast.Milliseconds);
		}
		else
		{
			SetDisplay(false,0,(int)timer.display.TotalHours,timer.display.Minutes,timer.display.Seconds,timer.display.Milliseconds);
		}
	}
	
	/// <summary>
	/// Shows displayPast with no minus, without checking the timer's state.
	/// </summary>
	public void UpdateDisplayFromPast(BaseTimer timer)
	{
		if (timer == null) return;
		SetDisplay(false,0,(int)timer.displayPast.TotalHours,timer.displayPast.Minutes,timer.displayPast.Seconds,timer.displayPast.Milliseconds);
	}
	
	public void UpdateDisplayFromSeconds(float secs)
	{
		// For example, 3725.5 s gives 1 h, 2 min, 5 s and 500 ms, drawn as digit pairs 0 1, 0 2, 0
		// 5 and 5 0. Negative secs give negative parts: Digit1 turns them into 0 and Digit2 passes
		// them on, so SetDigit draws dc.
		TimeSpan tspan=TimeSpan.FromSeconds(secs);
		SetDisplay(false,0,(int)tspan.TotalHours,tspan.Minutes,tspan.Seconds,tspan.Milliseconds);
	}
	
	/// <summary>
	/// Tens digit: 47 gives 4, 7 gives 0, anything 100 or more gives 9, and negatives give 0.
	/// </summary>
	private int Digit1(int num)
	{
		if (num >= 100) return 9;
		if (num >= 10) return num / 10;
		return 0;
	}
	
	/// <summary>
	/// Ones digit: 47 gives 47 - 10*4 = 7, 7 gives 7, and 100 or more gives 9. Negatives come back
	/// unchanged.
	/// </summary>
	private int Digit2(int num)
	{
		if (num >=100) return 9;
		if (num >= 10) return (num-10*(num/10));
		return num;
	}
	
	/// <summary>
	/// Sprite names run from d0 to d9, with dc for any value outside that range. The GameObject's
	/// name doubles as the record of which sprite is shown, so SetSprite is called only when the
	/// name differs, and every change also renames the object.
	/// </summary>
	private void SetDigit(tk2dSprite sp, int num)
	{
		if (sp == null) return;
		string formatD="d{0}";
		string newName;
		if (num >= 0 && num <= 9) newName=string.Format(formatD,num);
		else newName=string.Format(formatD,"c");
		if (!sp.name.Equals(newName))
		{
			sp.name=newName;
			sp.SetSprite(newName);
		}
	}
}
