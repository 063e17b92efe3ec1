/*
 * Singleton audio player on a single AudioSource. PlaySFX plays one-shot effects over whatever is
 * playing. PlayBGM swaps in a looping music clip. PauseBGM fades that music down to a pause or
 * back up to full volume. The fade is a coroutine that waits in real time, so it still runs when
 * timeScale is zero. isFading, fadeLock and fadeRoutine track the running fade so a new request
 * can stop it first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
public class SoundManager : Singleton<SoundManager>
{
	#region Public Attributes
		public AudioSource audioSource;
	#endregion
	
	#region Private Attributes
		private bool isFading;
		private bool fadeLock;
		private Coroutine fadeRoutine;
	#endregion
	
	#region Mono Functions
		protected override void UponAwake()
		{
			audioSource = GetComponent<AudioSource>();
		}
		
		protected override void UponDestroy()
		{
		}
	#endregion
	
	public void PlaySFX(string soundName)
	{
		// Play sound effect.
		audioSource.PlayOneShot(Database.Instance.GetSoundEffect(soundName));
	}
	
	public void PlayBGM(string pieceName)
	{
		// Play background music.
		audioSource.clip = Database.Instance.GetBackgroundPiece(pieceName);
		audioSource.loop = true;
		
		if (audioSource.clip != null)
		{
			audioSource.Play();
		}
		else
		{
			// A missing clip stops playback instead of leaving the old sound going.
			audioSource.Stop();
		}
	}
	
	public void PauseBGM(bool pause)
	{
		// Pause background music!
		if (isFading)
		{
			if (fadeRoutine != null)
			{
				StopCoroutine(fadeRoutine);
			}
			fadeLock = false;
			isFading = false;
		}
		
		if (pause)
		{
			if (!fadeLock)
			{
				// Fades down by 0.1 every 0.06 s of real time. From full volume it takes roughly
				// nine steps, about half a second, to reach the floor.
				fadeRoutine = StartCoroutine(FadeMusic(-0.1f, 0.06f));
			}
		}
		else
		{
			if (!fadeLock)
			{
				// Unpausing first lets the music be heard while its volume climbs.
				audioSource.UnPause();
				fadeRoutine = StartCoroutine(FadeMusic(0.1f, 0.06f));
			}
		}
	}
	
	private IEnumerator FadeMusic(float fadeValue, float interval)
	{
		// Start fade process.
		fadeLock = true;
		isFading = true;
		
		// Fade sound.
		for (int index = 0; index <= 10; index++)
		{
			yield return new WaitForSecondsRealtime(interval);
			audioSource.volume += fadeValue;
			
			// Volume is floored at 0.1, not 0, and the source pauses there. Unpausing plays it
			// again and fades up from that level.
			if (audioSource.volume <= 0.1f)
			{
				audioSource.volume = 0.1f;
				audioSource.Pause();
				break;
			}
			else if (audioSource.volume >= 1.0f)
			{
				audioSource.volume = 1.0f;
				audioSource.UnPause();
				break;
			}
		}
		
		isFading = false;
		fadeLock = false;
	}
}
