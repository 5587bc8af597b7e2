/*
 * Restores saved player settings on startup and writes every later change back to PlayerPrefs.
 * Start fills the resolution dropdown with the supported sizes the display reports. It then pushes
 * each saved value into its UI control and through the matching setter, which saves the value
 * again. Each public setter stores its value under a fixed key first, and all but the 8D toggle
 * also apply it.
 */
using UnityEngine; 
using System.Collections.Generic; 
using System.Linq; 
using UnityEngine.UI;

public class SettingsMenu : MonoBehaviour
{
    [SerializeField] Slider volume; 
    [SerializeField] Dropdown resolutionDropdown; 
    [SerializeField] Dropdown qualityDropdown; 
    [SerializeField] Toggle fullscreen; 
    private Resolution[] resolutions; 
    [SerializeField] Toggle eightDEffect;

    void Start() 
    { 
        // Keeps only width and height, so sizes that differ only by refresh rate merge under
        // Distinct; for example, 1920x1080 at 60 Hz and at 144 Hz give one entry.
        resolutions = Screen.resolutions.Select(resolution => new Resolution { width = resolution.width, height = resolution.height }).Distinct().ToArray(); 

        resolutionDropdown.ClearOptions(); 

        List<string> options = new List<string>(); 

        for (int i = 0; i < resolutions.Length; i++) 
        { 
            string option = resolutions[i].width + " x " + resolutions[i].height; 

            // Only these five sizes are listed, so a dropdown index counts among them and not
            // within resolutions. A display reporting none of them leaves the list empty.
            switch(option) 
            { 
                case "1176 x 664": 
                case "1280 x 720": 
                case "1366 x 768": 
                case "1600 x 900": 
                case "1920 x 1080": 
                    options.Add(option);
                    break;
            }
        }  

        resolutionDropdown.AddOptions(options); 
        // A missing key reads as 0, which selects the first listed size.
        resolutionDropdown.value = PlayerPrefs.GetInt("Resolution Index"); 
        resolutionDropdown.RefreshShownValue(); 

        // Applies the size of the entry at the saved index, the one the dropdown shows.
        SetResolution(PlayerPrefs.GetInt("Resolution Index")); 

        // With nothing saved this reads 0, the first quality level.
        qualityDropdown.value = PlayerPrefs.GetInt("Quality Index"); 
        SetQuality(PlayerPrefs.GetInt("Quality Index")); 
        qualityDropdown.RefreshShownValue(); 

        // An unsaved volume reads as 0.
        volume.value = PlayerPrefs.GetFloat("Music Volume"); 
        SetVolume(PlayerPrefs.GetFloat("Music Volume")); 

        // Stored as an int where 1 means on; a missing key gives 0, which means windowed.
        bool isFullscreen = PlayerPrefs.GetInt("Fullscreen Mode") == 1; 

        fullscreen.isOn = isFullscreen; 
        SetFullscreen(isFullscreen); 

        bool is8DOn = PlayerPrefs.GetInt("8D Effect") == 1; 

        eightDEffect.isOn = is8DOn; 
        Change8DEffect(is8DOn); 

    }

    public void SetVolume(float volume) 
    { 
        PlayerPrefs.SetFloat("Music Volume", volume); 
        // Looks up the AudioManager on every call, so one must be in the scene or this call
        // throws.
        GameObject.FindObjectOfType<AudioManager>().ChangeVolume(volume); 
    }

    public void Change8DEffect (bool is8DOn) 
    { 
        // Only saves the flag; nothing in this method applies it.
        PlayerPrefs.SetInt("8D Effect", is8DOn ? 1 : 0); 
    }
    
    public void SetQuality(int qualityIntex) 
    { 
        PlayerPrefs.SetInt("Quality Index", qualityIntex); 
        QualitySettings.SetQualityLevel(qualityIntex); 
    }

    public void SetFullscreen(bool isFullscreen) 
    { 
        PlayerPrefs.SetInt("Fullscreen Mode", isFullscreen ? 1 : 0); 
        Screen.fullScreen = isFullscreen; 
    }

    /// <summary>
    /// Applies the size that the dropdown lists at the index, so the shown entry is the size set;
    /// an index outside the list is saved but changes nothing.
    /// </summary>
    public void SetResolution(int resolutionIndex) 
    { 
        PlayerPrefs.SetInt("Resolution Index", resolutionIndex); 

        // Matches on the shown label rather than resolutions[index] because the dropdown lists a
        // filtered subset; if the display reports 800x600 and 1280x720, index 0 is 1280x720.
        switch (resolutionIndex >= 0 && resolutionIndex < resolutionDropdown.options.Count ? resolutionDropdown.options[resolutionIndex].text : "") 
        { 
            case "1176 x 664": 
                // Keeps the current fullscreen flag, so the later SetFullscreen call in Start
                // decides the final mode.
                Screen.SetResolution(1176, 664, Screen.fullScreen); 
                break;
            case "1280 x 720": 
                Screen.SetResolution(1280, 720, Screen.fullScreen); 
                break;
            case "1366 x 768": 
                Screen.SetResolution(1366, 768, Screen.fullScreen); 
                break;
            case "1600 x 900": 
                Screen.SetResolution(1600, 900, Screen.fullScreen); 
                break;
            case "1920 x 1080": Screen.SetResolution(1920, 1080, Screen.fullScreen); 
                break;
        }    
    }
}
