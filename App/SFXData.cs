/*
 * Lists the sound effects handed to FXSound and the display names for numbered alarm and
 * notification sounds. RegisterSoundEffects only takes effect while FXSound.Initialize is
 * registering; any other call to RegisterSFX just logs an error.
 */
using UnityEngine;

/// <summary>
/// Container for SFX data, to be used when initializing the SFXSystem
/// </summary>
public static class SFXData
{
	public static int KAlarmsCount = 31;
	public static int KNSoundsCount = 9;
	
	/// <summary>
	/// Register the SFX with the RegisterSFX functions
	/// </summary>
	public static void RegisterSoundEffects()
	{
		#region UI SFX
		
		// The arguments are category, id, Resources path, how many instances are created on load,
		// and the cap on simultaneous instances. Tick, for example, starts with 1 and can grow to
		// 5.
		FXSound.RegisterSFX(SFXCategory.UI, SFX.ButtonPress, "sfx_ButtonPress", 1, 3);
		FXSound.RegisterSFX(SFXCategory.UI, SFX.DialogOpen, "sfx_DialogOpen", 1, 2);
		FXSound.RegisterSFX(SFXCategory.UI, SFX.DialogClose, "sfx_DialogClose", 1, 2);
		FXSound.RegisterSFX(SFXCategory.UI, SFX.Tick, "sfx_tick", 1, 5);
		
		#endregion
		
	}

	/// <summary>
	/// Names exist for ids 1 to 30. Any other id, including 0, falls through to "No sound".
	/// </summary>
	public static string AlarmNameById(int id)
	{
		switch(id)
		{
		case 1: return "Alarm clock";
		case 2: return "Bell ring";
		case 3: return "Cartoon";
		case 4: return "Chasing mind";
		case 5: return "Cool down";
		case 6: return "Echo";
		case 7: return "Fearless game";
		case 8: return "Fire buzzer";
		case 9: return "Funky drum";
		case 10: return "High tech";
		case 11: return "If trees could speak";
		case 12: return "Ill be back";
		case 13: return "Into the light";
		case 14: return "Kinetic";
		case 15: return "Klaxon";
		case 16: return "Lemonade pie";
		case 17: return "Marimba mood";
		case 18: return "Metal cheeze";
		case 19: return "Nailed";
		case 20: return "Piano";
		case 21: return "Real pulp";
		case 22: return "Rooster cock-a-doodle-do";
		case 23: return "Shanghai awakes";
		case 24: return "Shining sky";
		case 25: return "Siren";
		case 26: return "Sonic wave";
		case 27: return "Trade wind";
		case 28: return "Tribe";
		case 29: return "Uhhhrelevant";
		case 30: return "Whistling kisses";
		}
		
		return "No sound";
	}
	
	public static string NSoundNameById(int id)
	{
		switch(id)
		{
		case 1: return "Alarm clock";
		case 2: return "Cartoon";
		case 3: return "Cool down";
		case 4: return "Echo";
		case 5: return "Fire buzzer";
		case 6: return "High tech";
		case 7: return "Klaxon";
		case 8: return "Rooster cock-a-doodle-do";
		}
		
		return "No sound";
	}
	
	/// <summary>
	/// Uses the same id order as NSoundNameById, but in lowercase with spaces and hyphens dropped.
	/// For example, 8 gives "roostercockadoodledo".
	/// </summary>
	public static string NSoundNameById_nospace(int id)
	{
		switch(id)
		{
		case 1: return "alarmclock";
		case 2: return "cartoon";
		case 3: return "cooldown";
		case 4: return "echo";
		case 5: return "firebuzzer";
		case 6: return "hightech";
		case 7: return "klaxon";
		case 8: return "roostercockadoodledo";
		}
		
		return "nosound";
	}
}
