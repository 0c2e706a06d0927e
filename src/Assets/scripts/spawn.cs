/*
 * Runs a game round. Update counts whole seconds into t unless a time-freeze bonus is active. Once
 * the PlayerPrefs "score" reaches maxScore, it sends t to the server once, keeps the lower time as
 * the local hiscore and sets win. Gravity follows the accelerometer. OnGUI draws the pause menu,
 * the sound toggle, the bonus button and the win screen, whose tweet button can earn extra
 * bonuses.
 */
using UnityEngine;
using System.Text;

public class spawn : MonoBehaviour {
	
	public GameObject bublik;

	private int quantity;
	
	private float timer_gr = 0.5f;
	private float timer = 0.5f;
	
	private int maxScore = 10;
	
	private bool running = true;
	
	float width = Screen.width * 0.33f;
	float height = Screen.height * 0.2f;
	
	private Vector3 dir ;
	
	public bool win = false;
	
	private int score = 0;
	private bool foobar = true;
	bool resultSent = false;
	
	private int t;	
	
	private float time;
	private float bonusTime;

	public Texture2D retur;
	public Texture2D pause;
	public Texture2D again;
	public Texture2D exit;
	public Texture2D soundOn;
	public Texture2D soundOff;
	public Texture2D BonusIcon;
	public Texture2D winn;
	public Texture2D twit;

	private bool end = false;
	bool bonusT = true;
	bool bonus = false;
	int usedBonus;
	
	private int bonusSeconds;
	// Use this for initialization
	void Start () 
	{
				// Time.timeScale persists across scene loads, and the pause and win screens leave
				// it at 0, so it is set back to 1.
				Time.timeScale = 1;
		// The round's score lives in PlayerPrefs "score"; it is zeroed here and compared with
		// maxScore in Update.
		PlayerPrefs.SetInt ("score", 0);
		usedBonus = 0;
	}
	
	void Spawn() 
	{

	}
	/// <summary>
	/// Posts the player name and the elapsed whole seconds t; the response is not read.
	/// </summary>
	void sendRezult()
	{
		WWWForm form = new WWWForm();
		form.AddField("name", PlayerPrefs.GetString("playername"));
		form.AddField("rezz", t);
		new WWW ("http://scores.example/setrezbubble.php", form);
	}

	// Update is called once per frame
	void Update () 
	{

		if (!bonus){
		// pause is a texture, so this test holds whenever one is assigned; Unity objects convert
		// to false when null.
		if (pause && !win) 
			{
				timer -= Time.deltaTime;
				time += Time.deltaTime;
				// t is the truncated time, so 12.9 seconds gives 12; while bonus is on, time does
				// not advance.
				t = (int)time;
			}
		}
		else {
			if (pause && !win) 
			{
				bonusTime += Time.deltaTime;
				bonusSeconds = (int)bonusTime;
			// The freeze ends when bonusTime reaches 20 whole seconds, and the normal clock
			// resumes where it stopped.
			if(bonusSeconds >= 20) {
				bonus = false;
				bonusTime = 0;
			}
			}
		}
		

		// resultSent keeps the submission to one, since score stays at maxScore on later frames; a
		// lower t replaces the stored hiscore.
		if (PlayerPrefs.GetInt("score") == maxScore && resultSent == false) 
				{
					resultSent = true;
					sendRezult();
						if(!PlayerPrefs.HasKey("hiscore") || PlayerPrefs.GetInt("hiscore") > t)
						{
						PlayerPrefs.SetInt("hiscore", t);
						}
				}
		
		timer_gr -= Time.deltaTime;
		
		// Gravity is refreshed only every half second here, with the same scaling as the menu.
		if (timer_gr < 0) {
			
			dir = new Vector3 (Input.acceleration.x * 20, Input.acceleration.y * 15, -Input.acceleration.z);
			
			Physics.gravity = dir;
			
			timer_gr = 0.5f;
			
		}
		
		if (PlayerPrefs.GetInt ("score") == maxScore) {
			
			win = true;
			
		}

		
	}
	
	void sendTwit(string text, string url, string related, string lang)
	{
		Application.OpenURL("http://twitter.com/intent/tweet?text=" + WWW.EscapeURL(text) + 
		                    "&url=" + WWW.EscapeURL(url) + "&related=" + WWW.EscapeURL(related) + "&lang=" +  WWW.EscapeURL(lang));
		// numBonus counts tweets, and only the first three add a bonus; the fourth makes numBonus
		// 4 and adds nothing.
		PlayerPrefs.SetInt ("numBonus", PlayerPrefs.GetInt ("numBonus") + 1);
		if (PlayerPrefs.GetInt ("numBonus") < 4) {
				PlayerPrefs.SetInt ("bonus", PlayerPrefs.GetInt ("bonus") + 1);
				}
	}

	public void useBonus()
	{
		// Each use spends one stored bonus; OnGUI hides the button once usedBonus reaches 1, so
		// one use per round.
		if (PlayerPrefs.GetInt ("bonus") > 0) {
			PlayerPrefs.SetInt ("bonus", PlayerPrefs.GetInt ("bonus") - 1);
			usedBonus++;
			bonus = true;
		}



	}

	
	void OnGUI () 
	{
		GUI.skin.label.fontSize = GUI.skin.button.fontSize = GUI.skin.box.fontSize = GUI.skin.label.fontSize = 20;
		if (!win) 
		{
			if (running)
			{
				if (GUI.Button(new Rect(0,0,width*0.2f,width*0.2f), pause)) 
				{
					// timeScale 0 makes Time.deltaTime zero, so Update's counters stop while the
					// blur shows.
					Time.timeScale = 0;
					running = false;	
					GameObject.FindGameObjectWithTag("MainCamera").GetComponent<BlurEffect>().enabled = true;
				} 
				if (PlayerPrefs.GetInt ("bonus") > 0 && usedBonus < 1 && bonus == false) {
					if(GUI.Button(new Rect(0,width-width*0.3f,width*0.5f,width*0.2f), BonusIcon)) {
						useBonus ();

				}
			}
			}
			
			if (!running) 
			{
				if(GUI.Button(new Rect(width, height, width, height),retur)) 
				{
					running = true;
					
					GameObject.FindGameObjectWithTag("MainCamera").GetComponent<BlurEffect>().enabled = false;
					Time.timeScale = 1;
				}
				
				// sound -1 means muted; any other value, including the unset default 0, means
				// sound on.
				if (PlayerPrefs.GetInt ("sound") != -1) {
					if (GUI.Button(new Rect(0,0,width*0.2f,width*0.2f), soundOn)) {
						AudioListener.pause = true;
						PlayerPrefs.SetInt("sound", -1);
					}
				} 
				else if (GUI.Button(new Rect(0,0,width*0.2f,width*0.2f), soundOff)) {
					AudioListener.pause = false;
					PlayerPrefs.SetInt("sound", 1);	
				}
				if(GUI.Button(new Rect(width, height*2.2f, width, height),exit))
				{
					Application.LoadLevel(0);
				} 
			}
		}
		
		if (win) 
		{
			// This branch runs on every GUI pass, reapplying the freeze and blur while the win
			// screen shows.
			Time.timeScale = 0;
			
			GameObject.FindGameObjectWithTag("MainCamera").GetComponent<BlurEffect>().enabled = true;
			GUI.BeginGroup(new Rect(Screen.width * 0.35f, Screen.height* 0.1f,  Screen.width* 0.35f, Screen.height* 0.7f));
			GUI.Label(new Rect(0,0, width, height), winn);
			
			if(GUI.Button(new Rect(0, height, width, height), again))
			{
				Application.LoadLevel(1);
			}
			
			if(GUI.Button(new Rect(0, height*2.2f, width, height), exit))
			{
				Application.LoadLevel(0);
			}
			GUI.EndGroup ();

			if(GUI.Button(new Rect(0, 0, width/2, height/2), twit)) 
			{
				sendTwit("My score in Water Donuts is " + t + ". How fast you can go through #waterdonuts ?  #examplestudio #androidgames", 
				         "https://play.google.com/store/apps/details?id=com.example.waterdonuts",
				         "@dev_one , @dev_two", 
				        "rus");
			}
		}
		// The font is a third of height: on a 1080-high screen, height is 216 and the size is 72.
		GUI.skin.label.fontSize = GUI.skin.button.fontSize = GUI.skin.box.fontSize = GUI.skin.label.fontSize = (int)(height/3);
		GUI.Label(new Rect(Screen.width - Screen.width * 0.2f, 0, Screen.width * 0.2f, Screen.height * 0.3f),"Time:" + t);

		if (bonus) 
		{
			GUI.Label(new Rect(Screen.width - Screen.width * 0.6f, 0, Screen.width * 0.3f, Screen.height * 0.3f), "Freeze Time:"+bonusSeconds);
		}
	}
}
