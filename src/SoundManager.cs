/*
 * Plays the game's music and sounds; one instance is kept across scene loads. Nothing plays while
 * the player has muted the game (OptionsMenu saves the choice and sets isMuted). The music source
 * comes disabled from the scene until CustomSplash enables it at the end of the splash.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    //Singleton
    public static SoundManager instance = null;

    public bool isMuted;

    public AudioSource musicSource;
    public AudioClip gameplayMusic, gameOverMusic;

    public AudioSource buttonSound, backButtonSound, scrollSound, countDownSound, unlockSound, trashCanShakingSound, gameOverTextSound;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);

        isMuted = PlayerPrefs.GetInt(ConstVars.kSoundPreference) != 0;
    }

    public void PlayButtonSound()
    {
        play(buttonSound);
    }

    public void PlayBackButtonSound()
    {
        play(backButtonSound);
    }

    public void PlayScrollSound()
    {
        play(scrollSound);
    }

    public void PlayCountDown()
    {
        play(countDownSound);
    }

    public void PlayUnlock()
    {
        play(unlockSound);
    }

    public void PlayTrashCanShaking()
    {
        play(trashCanShakingSound);
    }

    public void StopTrashCanShaking()
    {
        trashCanShakingSound.Stop();
    }

    public void PlayGameOverText()
    {
        play(gameOverTextSound);
    }

    public void PlayGameplayMusic()
    {
        playMusic(gameplayMusic);
    }

    public void PlayGameOverMusic()
    {
        playMusic(gameOverMusic);
    }

    // Called after the sound button changed isMuted: the music stops while muted and starts again when not.
    public void stopMusic()
    {
        if (isMuted)
            musicSource.Stop();
        else if (musicSource.enabled)
            musicSource.Play();
    }

    // The clip is set even while muted, so unmuting plays the music of the current screen.
    private void playMusic(AudioClip clip)
    {
        musicSource.clip = clip;

        if (!isMuted && musicSource.enabled)
            musicSource.Play();
    }

    private void play(AudioSource source)
    {
        if (!isMuted)
            source.Play();
    }
}
