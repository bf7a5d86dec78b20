/*
 * Runs one round of a ring-guiding game: this object moves along the points of the String object's
 * EdgeCollider2D, while the player turns the ring object with a VirtualJoystick, and touching the
 * String ends the round. Start reads the saved theme and best score. Update drives the lap through
 * walk and rotates the ring each frame. OnTriggerEnter2D handles pearls and the game-over screen.
 * These methods share the score, the waypoint index and the paused flag, which pause, resume and
 * OnApplicationPause toggle.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class RingControl : MonoBehaviour {
    
	public float  speed;
	public VirtualJoystick vj;
	public float rotateSpeed=4f;
	private Quaternion rotateBy;
	/// <summary>
	/// Counted in tenths of the shown score: 10 per waypoint and 100 per pearl, displayed as
	/// score/10.
	/// </summary>
	private int score;
	private int bestScore;
	private int noOfPearls;
    private int gamestate;           //0 game Over;1 InGame
    /// <summary>
    /// Index into wayPointList; equal to Length means a lap is finished, and greater than Length
    /// (set at game over) stops all movement.
    /// </summary>
    private int currentWayPoint;
    private Color colour;
    public GameObject ring;
    public GameObject String;
    public GameObject endScreen;
    public GameObject pauseMenu;
    public GameObject pauseButton;
    public Text gameovertext, statustext,currentscore;
    public Text pearlCount;
    public Text plus10;
    public Vector2[] wayPointList;
    private Vector2 targetWayPoint;

    
    bool isPaused;
    private void Start()
    {
        gamestate = 1;
        score = 0;
        noOfPearls = 0;
        endScreen.SetActive(false);
        bestScore = PlayerPrefs.GetInt("bestScore");
        wayPointList = String.GetComponent<EdgeCollider2D>().points;
        targetWayPoint = wayPointList[currentWayPoint];
        ColorUtility.TryParseHtmlString(PlayerPrefs.GetString("theme"), out colour);
        setColourOfObjects(colour);
        // Hides the +10 label at once; each pearl pickup flashes it back and fades it out.
        plus10.CrossFadeAlpha(0f, 0f, false);
        pauseMenu.SetActive(false);
    }
    private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.CompareTag("String"))
		{
            gamestate = 0;
            endScreen.SetActive(true);
            statustext.text = "Game Over";
            
            // checkBestScore saves before bestScore is read, so a new best shows as "New Best
            // Score\n" plus the best. Otherwise score 500 with best 90 gives "Your Score\n50\nBest
            // Score\n90".
            gameovertext.text ="" + (checkBestScore(score/10) ?("New " ): "Your Score\n" +score/10 + "\n") + "Best Score\n"+bestScore;
            currentscore.enabled = false;
            // Pushing the index past Length makes Update skip both the walk and the lap reset, so
            // the object stops where it is.
            currentWayPoint = wayPointList.Length + 1;
            setColourOfObjects(Color.gray);
            pauseButton.SetActive(false);
		}
        else if(other.gameObject.CompareTag("pearl"))
        {
            // Each pearl raises speed slightly; a finished lap adds 1 in Update.
            speed +=0.001f;
            noOfPearls +=1;
            pearlCount.text = noOfPearls + string.Empty;
            score += 100;
            // Only the sprite is hidden, so the lap reset in Update can show the pearl again.
            other.gameObject.GetComponent<SpriteRenderer>().enabled=false;
            other.gameObject.GetComponent<ParticleSystem>().Play();
            plus10.CrossFadeAlpha(1f, 0f, false);
            plus10.CrossFadeAlpha(0f, 0.5f, false);
        }
	}
    bool checkBestScore(int v)
    {
        // Strictly greater, so matching the best is neither reported nor saved.
        if(v > bestScore)
        {
            bestScore = v;
            PlayerPrefs.SetInt("bestScore", bestScore);
            PlayerPrefs.Save();
            return true;
        }
        return false;
    }
    void Update()
    {
        if (!isPaused)
        {
            if (currentWayPoint < wayPointList.Length)
            {
                walk();
            }
            else if (currentWayPoint == wayPointList.Length)
            {
                // A lap is done: speed up, restart at the first point and make every pearl visible
                // again.
                speed += 1;
                currentWayPoint = 0;
                targetWayPoint = wayPointList[currentWayPoint];
                GameObject[] pearls = GameObject.FindGameObjectsWithTag("pearl");
                foreach(GameObject p in pearls)
                {
                    p.GetComponent<SpriteRenderer>().enabled=true;

                }
            }
            // Input and rotation run only in game, so after game over the ring keeps its last
            // rotation.
            if (gamestate == 1)
            {
                currentscore.text = string.Empty + score/10;
                Vector3 direction = new Vector3(vj.Horizontal(), vj.Vertical(), 0);
                float directionLength = direction.magnitude;
                float angle;
                if (directionLength < 0.01f)
                {
                    angle = 0;
                }
                else
                {
                    direction = direction / directionLength;
                    // cos and the unsigned sin give the angle from +x in 0..180 degrees. The cross
                    // product's z equals -direction.y, so upward stick angles come out negative;
                    // e.g. stick straight up gives cos 0, sin 1, sign -1, angle -90.
                    float cos = Vector3.Dot(direction, Vector3.right);
                    Vector3 cross = Vector3.Cross(direction, Vector3.right);
                    float sin = cross.magnitude;
                    angle = Mathf.Sign(Vector3.Dot(Vector3.forward, cross)) * Mathf.Rad2Deg * Mathf.Atan2(sin, cos);
                }
                // An angle about Vector3.back equals its negation about forward, so -90 turns the
                // ring 90 degrees counterclockwise; a released stick eases it back to 0.
                rotateBy = Quaternion.AngleAxis(angle, Vector3.back);
                // Each frame covers deltaTime*rotateSpeed of the remaining turn, e.g. about 0.067
                // at 60 fps with speed 4, so the ring eases toward the stick.
                ring.transform.rotation = Quaternion.Lerp(ring.transform.rotation, rotateBy, Time.deltaTime * rotateSpeed);
            }
        }
    }
    public void LateUpdate()
	{
        // Escape works even while paused, since this method does not check isPaused.
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            SceneManager.LoadScene(0);
        }
	}
    public void OnApplicationPause(bool pause)
    {
        // Only in game: returning from the background lands on the pause menu, and play continues
        // only through resume.
        if(pause&&gamestate==1)
        {
            pauseButton.SetActive(false);
            pauseMenu.SetActive(true);
            isPaused = true;
        }
    }
    private void setColourOfObjects(Color color)
    {
        GameObject[] colouredObjects = GameObject.FindGameObjectsWithTag("colouredObject");
        foreach(GameObject g in colouredObjects)
        {
            (g.GetComponent<SpriteRenderer>()).color = color;
        }
        GameObject[] colouredImages = GameObject.FindGameObjectsWithTag("colouredImages");
        foreach (GameObject g in colouredImages)
        {
            (g.GetComponent<Image>()).color = color;
        }
        GameObject[] pearls = GameObject.FindGameObjectsWithTag("pearl");
        foreach(GameObject p in pearls)
        {
            p.GetComponent<SpriteRenderer>().color = color;
            // A pearl without a ParticleSystem throws here; the exception is ignored so the
            // remaining pearls still get coloured.
            try
            {
                p.GetComponent<ParticleSystem>().startColor = color;
            }
            catch(System.Exception)
            {

            }
        }
        // Expects an object tagged energyemission that carries a ParticleSystem.
        GameObject.FindGameObjectWithTag("energyemission").GetComponent<ParticleSystem>().startColor = color;
       
    }
    private void walk()
    {

        // MoveTowards never overshoots, so the position lands on the target once it is within one
        // step of speed*deltaTime.
        transform.position = Vector3.MoveTowards(transform.position,
            new Vector3(targetWayPoint.x, targetWayPoint.y, 0), speed * Time.deltaTime);

        if (transform.position == new Vector3(targetWayPoint.x, targetWayPoint.y, 0))
        {
            // Reaching a point earns one shown point.
            score += 10;
            currentWayPoint++;
            // At the end of a lap Update resets the index and the target to the first point.
            if (currentWayPoint < wayPointList.Length)
                targetWayPoint = wayPointList[currentWayPoint];
        }

    }
    public void resume()
    {
        pauseButton.SetActive(true);
        pauseMenu.SetActive(false);
        isPaused = false;
    }
    /// <summary>
    /// Pausing only stops Update's work; Time.timeScale is left as is, so particles and fades keep
    /// playing.
    /// </summary>
    public void pause()
    {
        pauseButton.SetActive(false);
        pauseMenu.SetActive(true);
        isPaused = true;
    }
}
