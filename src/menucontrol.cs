/*
 * Sets up the menu scene by saving a default theme when none exists and tinting colouredButton
 * images with it. It shows the saved best score. Buttons call play with a scene index or exit.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class menucontrol : MonoBehaviour {


    public Text bestscore;
    private void Start()
    {
        
        GameObject[] colours = GameObject.FindGameObjectsWithTag("colouredButton");
        if (PlayerPrefs.GetString("theme") == string.Empty)
        {
            PlayerPrefs.SetString("theme", "#0056FFFF");
            PlayerPrefs.Save();
        }
        Color colour;
        ColorUtility.TryParseHtmlString(PlayerPrefs.GetString("theme"), out colour);
        foreach (GameObject g in colours)
        {
            g.GetComponent<Image>().color = colour;
        }
        int b = PlayerPrefs.GetInt("bestScore");
        // GetInt gives 0 when nothing is saved, so the label stays hidden until a best score
        // exists.
        if (b == 0)
        {
            bestscore.enabled = false;
        }
        else
        {
            bestscore.text = "Best Score : " + b;
            bestscore.enabled = true;
        }

    }

    void Update()
    {

        // Escape quits only on scene 0.
        if(Input.GetKeyDown(KeyCode.Escape) && Application.loadedLevel==0)
        {
            Application.Quit();
        }
    }
    public void play(int n)
    {
        SceneManager.LoadScene(n);
    }
    public void exit()
    {
        Application.Quit();
    }
}
