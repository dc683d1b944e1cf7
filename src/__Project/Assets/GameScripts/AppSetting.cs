/*
 * Static audio switches for music, effects and voice, each starting at 1.
 */
using UnityEngine;
 

public class AppSetting {
	public static int AUDIO_IS_OPEN = 1;
	public static int Effect_AUDIO_IS_OPEN = 1;
	public static int Voice_AUDIO_IS_OPEN = 1;
}
