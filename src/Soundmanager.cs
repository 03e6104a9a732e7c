using UnityEngine;

public class Soundmanager
{
	private static AudioSource bgm_source; //배경음 재생
	private static AudioSource voice_source; //효과음 재생

	//배경음: 반복 재생
	public static void PlayBGM(AudioClip clip, float volume)
	{
		bgm_source = Play(bgm_source, clip, volume, true);
	}

	//효과음: 한 번 재생
	public static void PlayVoice(AudioClip clip, float volume)
	{
		voice_source = Play(voice_source, clip, volume, false);
	}

	// The source is made once and kept; a new one is made only when the scene that held it is gone.
	private static AudioSource Play(AudioSource source, AudioClip clip, float volume, bool loop)
	{
		if (source == null)
		{
			source = new GameObject("Soundmanager").AddComponent<AudioSource>();
		}
		source.clip = clip;
		source.volume = volume;
		source.loop = loop;
		source.Play();
		return source;
	}
}
