/*
 * Runs a title screen whose image fades from black to white over two seconds. A prompt text then
 * pulses and the image gently scales in and out until any key is pressed. The key press plays a
 * sound and fades both back toward black, after which scene 1 is requested through LevelLoader.
 * The time and sceneAway counters and the finished and proceeded flags choose which phase Update
 * runs each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartUI : MonoBehaviour
{
    private float time;

    public Text txtPress;

    private float sceneAway = 0f;

    private Color original;

    private bool finished;

    private bool proceeded;

    void Start()
    {
        Cursor.lockState = CursorLockMode.Locked;

        finished = false;
        proceeded = false;

        GetComponent<Image>().color = new Color(0f, 0f, 0f, 1f);
        txtPress.color = new Color(0f, 0f, 0f, 1f);
        txtPress.gameObject.SetActive(false);

        // The fade starts from this black, and original carries the image color from frame to
        // frame.
        original = GetComponent<Image>().color;
    }

    void Update()
    {
            time += Time.deltaTime;

            // Truncation opens this branch once two whole seconds have passed; proceeded shuts it
            // for good after a key press.
            if ((int)time >= 2 && !proceeded)
            {
                finished = true;

                txtPress.gameObject.SetActive(true);

                // Even whole seconds grow the scale and odd ones shrink it by 1/16 per second, so
                // the image swells and returns every two seconds.
                if ((int)time % 2 == 0)
                    transform.localScale = new Vector3(transform.localScale.x + (Time.deltaTime / 16), transform.localScale.y + (Time.deltaTime / 16), 1f);
                else
                    transform.localScale = new Vector3(transform.localScale.x - (Time.deltaTime / 16), transform.localScale.y - (Time.deltaTime / 16), 1f);

                textAppearance();

                if (Input.anyKeyDown)
                {
                    GameObject.FindObjectOfType<AudioManager>().Play("Starter");

                    proceeded = true;
                }
            }
            else
            {
                // Before two seconds, finished is false, so this raises each channel by 0.5 per
                // second and reaches white at two seconds.
                if (!finished)
                {
                    original = new Color(original.r + (Time.deltaTime / 2), original.g + (Time.deltaTime / 2), original.b + (Time.deltaTime / 2), 1f);

                    GetComponent<Image>().color = original;
                }
                else
                {
                    sceneAway += Time.deltaTime;

                    // For two seconds after the key press, text and image fade down; once
                    // sceneAway reaches 2, the scene-1 load is requested.
                    if ((int)sceneAway < 2f)
                    {
                        // The three-argument Color constructor sets alpha to 1, so only brightness
                        // changes.
                        Color temp = new Color(txtPress.color.r - (Time.deltaTime / 2), txtPress.color.g - (Time.deltaTime / 2), txtPress.color.b - (Time.deltaTime / 2));

                        txtPress.color = temp;

                        original = new Color(original.r - (Time.deltaTime / 2), original.g - (Time.deltaTime / 2), original.b - (Time.deltaTime / 2), 1f);

                        GetComponent<Image>().color = original;
                    }
                    else
                    {
                        LevelLoader load = GameObject.FindObjectOfType<LevelLoader>();

                        load.LoadLevel(1);
                    }
                }
            }
    }

    private void textAppearance()
    {
        Color temp;

        // Brightens the text during even seconds and darkens it during odd ones at 1 per second,
        // in step with the scale pulse.
        if ((int)time % 2 == 0)
            temp = new Color(txtPress.color.r + Time.deltaTime, txtPress.color.g + Time.deltaTime, txtPress.color.b + Time.deltaTime);
        else
            temp = new Color(txtPress.color.r - Time.deltaTime, txtPress.color.g - Time.deltaTime, txtPress.color.b - Time.deltaTime);

        txtPress.color = temp;
    }
}
