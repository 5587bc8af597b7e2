/*
 * Gives each configured sound its own AudioSource on this object, then plays, stops or re-levels
 * those sounds by name. Awake must run first, since Play, Stop, ChangeVolume and Update all use
 * the source it creates. Each frame, Update sweeps the stereo pan of three named music tracks from
 * side to side while the "8D Effect" preference is 1, and centres them otherwise. One direction
 * field serves all three tracks.
 */
using UnityEngine;

[System.Serializable]
public class Sound {
    public string name;

    public AudioClip clip;

    [Range(0f, 1f)] public float volume;
    [Range(.1f, 3f)] public float pitch;

    public bool loop;

    [HideInInspector] public AudioSource source;
}

public class AudioManager : MonoBehaviour
{
    public Sound[] sounds;

    /// <summary>
    /// +1 moves the pan right and -1 moves it left. Whichever track reaches an edge sets it for the
    /// other tracks as well.
    /// </summary>
    int direction = 1;

    /// <summary>
    /// Copies clip, volume, pitch and loop into a new AudioSource once; later edits to a Sound
    /// reach its source only through ChangeVolume.
    /// </summary>
    void Awake() {
        for (int i = 0; i < sounds.Length; i++) {
            sounds[i].source = this.gameObject.AddComponent<AudioSource>();
            sounds[i].source.clip = sounds[i].clip;

            sounds[i].source.volume = sounds[i].volume;
            sounds[i].source.pitch = sounds[i].pitch;
            sounds[i].source.loop = sounds[i].loop;
        }
    }

    public void Play(string name) {
        // Finds the first entry whose name matches exactly, or null; with duplicate names only the
        // first is used.
        Sound sound = System.Array.Find(sounds, s => s.name == name);

        if (sound == null) { Debug.LogWarning("El mp3 llamado \"" + name + "\" no existe en el contexto actual."); }
        else sound.source.Play();
    }

    public void Stop(string name) {
        Sound sound = System.Array.Find(sounds, s => s.name == name);

        if (sound == null) { Debug.LogWarning("El mp3 llamado \"" + name + "\" no existe en el contexto actual."); }
        else sound.source.Stop();
    }

    /// <summary>
    /// Only the five music entries change, so effects keep their volume; both the stored value and
    /// the live source are set.
    /// </summary>
    public void ChangeVolume(float volume) {
        for (int i = 0; i < sounds.Length; i++) {
            switch(sounds[i].name) {
                case "Theme Song":
                case "Normal Game Song":
                case "Sudden Death Song":
                case "Mini Starter":
                case "Winner Song":
                    sounds[i].volume = volume;
                    sounds[i].source.volume = volume;
                break;
            }
        }
    }

    void Update() {
        // These lookups run every frame, and any track missing from the array is simply skipped.
        Sound themeSong = System.Array.Find(sounds, sound => sound.name == "Theme Song");
        Sound normalGameSong = System.Array.Find(sounds, sound => sound.name == "Normal Game Song");
        Sound suddenDeathSong = System.Array.Find(sounds, sound => sound.name == "Sudden Death Song");

        if (themeSong != null) {

            if (PlayerPrefs.GetInt("8D Effect") == 1) {
                if (themeSong.source.panStereo <= -1) direction = 1;
                else if (themeSong.source.panStereo >= 1) direction = -1;

                // The pan moves 1/3 per second, so a full sweep from -1 to 1 takes about six
                // seconds; at 60 fps each step is about 0.0056.
                themeSong.source.panStereo += Time.deltaTime * direction / 3;
            }
            else { themeSong.source.panStereo = 0; }
        }

        if (normalGameSong != null) {
            if (PlayerPrefs.GetInt("8D Effect") == 1) {
                if (normalGameSong.source.panStereo <= -1) direction = 1;
                else if (normalGameSong.source.panStereo >= 1) direction = -1;

                normalGameSong.source.panStereo += Time.deltaTime * direction / 3;
            }
            else { normalGameSong.source.panStereo = 0; }
        }

        if (suddenDeathSong != null) {
            if (PlayerPrefs.GetInt("8D Effect") == 1) {
                if (suddenDeathSong.source.panStereo <= -1) direction = 1;
                else if (suddenDeathSong.source.panStereo >= 1) direction = -1;

                suddenDeathSong.source.panStereo += Time.deltaTime * direction / 3;
            }
            else { suddenDeathSong.source.panStereo = 0; }
        }
    }
}
