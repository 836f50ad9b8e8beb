// Stand-in for the MasterAudio sound manager: it keeps the mute state and the sounds that play, each on a
// game object named after the sound. There is no sound device: nothing is heard.
using UnityEngine;

public class MasterAudio
{
	public static bool MixerMuted { get; private set; }
	public static void MuteEverything() { MixerMuted = true; }
	public static void UnmuteEverything() { MixerMuted = false; }

	public static PlaySoundResult PlaySound(string sType, float volumePercentage = 1, float? pitch = null, float delaySoundTime = 0, string variationName = null, bool isChaining = false, bool isSingleSubscribedPlay = false)
	{
		GameObject go = GameObject.Find(sType);
		if (go == null)
		{
			go = new GameObject(sType);
			go.AddComponent<AudioSource>();
			go.AddComponent<SoundGroupVariation>();
		}
		SoundGroupVariation variation = go.GetComponent<SoundGroupVariation>();
		variation.AdjustVolume(volumePercentage);
		return new PlaySoundResult { ActingVariation = variation };
	}

	public static void StopAllOfSound(string sType)
	{
		Object.DestroyImmediate(GameObject.Find(sType));
	}
}

public class PlaySoundResult
{
	public SoundGroupVariation ActingVariation { get; internal set; }
}

public class SoundGroupVariation : MonoBehaviour
{
	internal float volume;
	public float OriginalPitch { get { return 1; } }
	public void AdjustVolume(float volumePercentage) { volume = volumePercentage; }
}
