/*
 * Lets the player pick a theme. setTheme takes hex without '#', stores it and tints the
 * colouredButton preview. done writes the prefs to disk and returns to scene 0.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class themeSelector : MonoBehaviour {

    private void Start()
    {
        GameObject selectorObject = GameObject.FindGameObjectWithTag("colouredButton");
        Color colour;
        
        ColorUtility.TryParseHtmlString(PlayerPrefs.GetString("theme"), out colour);
        (selectorObject.GetComponent<Image>()).color = colour;
    }

    public void setTheme(string color)
    {
        Color colour;
        
        ColorUtility.TryParseHtmlString("#"+color, out colour);
        
        PlayerPrefs.SetString("theme", "#"+color);
        
        (GameObject.FindGameObjectWithTag("colouredButton").GetComponent<Image>()).color = colour;

    }
    void Update()
    {
    }
    public void done()
    {
        PlayerPrefs.Save();
        SceneManager.LoadScene(0);
    }
}
