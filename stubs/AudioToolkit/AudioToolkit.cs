// Stand-in for the audio toolkit the game's scripts call (AudioController, AudioObject). There is no sound here:
// each call is logged by name, and a played sound is a blank clip of length 0.
using UnityEngine;

public class AudioObject : MonoBehaviour
{
    public string audioID { get; internal set; }
    public float clipLength => 0f;
}

public class AudioController : MonoBehaviour
{
    public static AudioObject Play(string audioID)
    {
        Debug.Log("Sound: " + audioID);
        return new AudioObject { audioID = audioID };
    }

    public static AudioObject PlayMusic(string audioID)
    {
        Debug.Log("Music: " + audioID);
        return new AudioObject { audioID = audioID };
    }

    public static bool Stop(string audioID) => Stop(audioID, 0f);

    public static bool Stop(string audioID, float fadeOutLength)
    {
        Debug.Log("Sound stopped: " + audioID);
        return true;
    }

    public static void StopAll(float fadeOutLength) => Debug.Log("Sound stopped: all");

    public static bool StopMusic(float fadeOut)
    {
        Debug.Log("Music stopped");
        return true;
    }
}
