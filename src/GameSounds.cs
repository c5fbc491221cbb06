/*
 * Plays menu music and one-shot effects through two AudioSources, one for music and one for
 * effects, and publishes itself as the static ins. Start applies GameStatic's enable flags and
 * starts the menu music. Disabling a source sets its volume to 0 instead of stopping it.
 */
using UnityEngine;

public class GameSounds : MonoBehaviour
{
    public AudioSource audioSound;
    public AudioSource audioMusic;

    public AudioClip[] boxTrigger;

    public AudioClip buttonClick;

    public AudioClip gameMusic;
    public AudioClip menuMusic;

    public AudioClip addBallMusic;
    public AudioClip gameOver;
    public static GameSounds ins;

    /// <summary>
    /// ins is assigned in Start, so code running in Awake sees it as null.
    /// </summary>
    void Start()
    {
        ins = this;
        setMusic(GameStatic.isMusicEnable());
        setSound(GameStatic.isSoundEnable());
        playMenuMusic();
    }

    public void setMusic(bool isEnable)
    {
        audioMusic.volume = isEnable ? 1 : 0;
    }

    public void setSound(bool isEnable)
    {
        audioSound.volume = isEnable ? 1 : 0;
    }

    /// <summary>
    /// 1 to 5 play clips 0 to 4. After that come ranges: 6–9 → 5, 10–14 → 6, 15–19 → 7, 20–29 → 8,
    /// 30–39 → 9, 40–49 → 10, 50–69 → 11, and 70 or more → 12. Zero and negative numbers fall into
    /// the 5 branch. 25 plays boxTrigger[8], and 13 clips are needed.
    /// </summary>
    public void playBoxTriggerSound(int number)
    {
        if (number == 1)
        {
            audioSound.PlayOneShot(boxTrigger[0]);
        }
        else if (number == 2)
        {
            audioSound.PlayOneShot(boxTrigger[1]);
        }
        else if (number == 3)
        {
            audioSound.PlayOneShot(boxTrigger[2]);
        }
        else if (number == 4)
        {
            audioSound.PlayOneShot(boxTrigger[3]);
        }
        else if (number == 5)
        {
            audioSound.PlayOneShot(boxTrigger[4]);
        }
        else if (number < 10)
        {
            audioSound.PlayOneShot(boxTrigger[5]);
        }
        else if (number < 15)
        {
            audioSound.PlayOneShot(boxTrigger[6]);
        }
        else if (number < 20)
        {
            audioSound.PlayOneShot(boxTrigger[7]);
        }
        else if (number < 30)
        {
            audioSound.PlayOneShot(boxTrigger[8]);
        }
        else if (number < 40)
        {
            audioSound.PlayOneShot(boxTrigger[9]);
        }
        else if (number < 50)
        {
            audioSound.PlayOneShot(boxTrigger[10]);
        }
        else if (number < 70)
        {
            audioSound.PlayOneShot(boxTrigger[11]);
        }
        else if (number < 100)
        {
            audioSound.PlayOneShot(boxTrigger[12]);
        }
        else
        {
            audioSound.PlayOneShot(boxTrigger[12]);
        }
    }

    /// <summary>
    /// Stops the music source without setting or starting any clip.
    /// </summary>
    public void playGameMusic()
    {
        audioMusic.Stop();
    }

    public void playMenuMusic()
    {
        audioMusic.Stop();
        audioMusic.clip = menuMusic;
        audioMusic.Play();
    }

    public void playNewBallAdded()
    {
        audioSound.PlayOneShot(addBallMusic);
    }

    public void playButtonClick()
    {
        audioSound.PlayOneShot(buttonClick);
    }

    public void playGameOver()
    {
        audioSound.PlayOneShot(gameOver);
    }
}
