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
        // Strips refresh rate so entries that differ only in refresh rate collapse into one
        // resolution before filtering.
        resolutions = Screen.resolutions.Select(resolutions => new Resolution { width = resolutions.width, height = resolutions.height }).Distinct().ToArray(); 

        resolutionDropdown.ClearOptions(); 

        List<string> options = new List<string>(); 

        for (int i = 0; i < resolutions.Length; i++) 
        { 
            string option = resolutions[i].width + " x " + resolutions[i].height; 

            // Only these five sizes reach the dropdown, so a dropdown index is a position among
            // the ones the screen supports, not a fixed size.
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
        // With no saved key, GetInt returns 0, so a first run picks the first listed option.
        resolutionDropdown.value = PlayerPrefs.GetInt("Resolution Index"); 
        resolutionDropdown.RefreshShownValue(); 

        // Applies the saved index through the fixed table in SetResolution; if the screen lacks a
        // smaller size, the shown entry and the applied size can differ.
        SetResolution(PlayerPrefs.GetInt("Resolution Index")); 

        qualityDropdown.value = PlayerPrefs.GetInt("Quality Index"); 
        SetQuality(PlayerPrefs.GetInt("Quality Index")); 
        qualityDropdown.RefreshShownValue(); 

        // GetFloat returns 0 when nothing is saved, so a first run starts muted.
        volume.value = PlayerPrefs.GetFloat("Music Volume"); 
        SetVolume(PlayerPrefs.GetFloat("Music Volume")); 

        bool isFullscreen = PlayerPrefs.GetInt("Fullscreen Mode") == 1; 

        fullscreen.isOn = isFullscreen; 
        // Fullscreen is applied after the resolution, so the resolution call used the previous
        // Screen.fullScreen value.
        SetFullscreen(isFullscreen); 

        bool is8DOn = PlayerPrefs.GetInt("8D Effect") == 1; 

        eightDEffect.isOn = is8DOn; 
        Change8DEffect(is8DOn); 

    }

    public void SetVolume(float volume) 
    { 
        PlayerPrefs.SetFloat("Music Volume", volume); 
        GameObject.FindObjectOfType<AudioManager>().ChangeVolume(volume); 
    }

    public void Change8DEffect (bool is8DOn) 
    { 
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
    /// Index 0 maps to 1176 x 664 up to 4 for 1920 x 1080; any other index is saved but changes
    /// nothing.
    /// </summary>
    public void SetResolution(int resolutionIndex) 
    { 
        PlayerPrefs.SetInt("Resolution Index", resolutionIndex); 

        switch (resolutionIndex) 
        { 
            case 0: 
                Screen.SetResolution(1176, 664, Screen.fullScreen); 
                break;
            case 1: 
                Screen.SetResolution(1280, 720, Screen.fullScreen); 
                break;
            case 2: 
                Screen.SetResolution(1366, 768, Screen.fullScreen); 
                break;
            case 3: 
                Screen.SetResolution(1600, 900, Screen.fullScreen); 
                break;
            case 4: Screen.SetResolution(1920, 1080, Screen.fullScreen); 
                break;
        }    
    }
}
