/*
 * Runs the main menu. It draws a name field saved to PlayerPrefs "playername" on every GUI pass,
 * buttons that load scenes 1, 2 and 3 or quit, and the stored hi-score. Update tilts gravity with
 * the accelerometer every frame. After one second, once the score request has finished, Connect
 * caches the server's response under "hiscoretxt" for the score screen.
 */
using UnityEngine;

public class menu : MonoBehaviour 
{
	public Texture2D logo;
	public Texture2D newgame;
	public Texture2D about;
	public Texture2D exit;
	public Texture2D hiscores;
	public AudioClip click;



	float width = Screen.width * 0.33f;
	float height = Screen.height * 0.2f;


	private Vector3 dir ;
	
	public string stringToEdit;

	private WWWForm form;
	private WWW connect;
	private float time = 1;
	// Use this for initialization
	void Start () 
	{
		Time.timeScale = 1;
		stringToEdit = PlayerPrefs.GetString ("playername");
		// An empty stored name falls back to "Player".
		if (stringToEdit != "") {
			stringToEdit = PlayerPrefs.GetString ("playername");
		} else {
			stringToEdit = "Player";
				}
		form = new WWWForm ();
		form.AddField ("name", "Player");
		connect = new WWW ("http://scores.example/getrezbubble.php", form);
	}
	
	void OnGUI () 
	{
		// The font is a quarter of height: on a 1080-high screen, height is 216 and the size is
		// 54.
		GUI.skin.label.fontSize = GUI.skin.button.fontSize = GUI.skin.box.fontSize = GUI.skin.label.fontSize = (int) (height/4);

		stringToEdit = GUI.TextField(new Rect(0,Screen.height-80, 150, 80), stringToEdit, 15);
		PlayerPrefs.SetString ("playername", stringToEdit);

		GUI.BeginGroup(new Rect(width, height*0.2f, width, Screen.height));
		GUI.Label(new Rect(0,0, width, height), logo);

		if (GUI.Button(new Rect(0, height*0.7f, width, height), newgame))
		{
			Application.LoadLevel(1);
		}

		if (GUI.Button(new Rect(0, height*1.8f, width, height), about))
		{
			Application.LoadLevel(2);
		}

		if (GUI.Button(new Rect(0, height*2.9f, width, height), exit))
		{
			Application.Quit();
		}
		GUI.EndGroup ();

		GUI.Label(new Rect(0, 0, Screen.width*0.4f, 100), "HI-SCORE:"+PlayerPrefs.GetInt("hiscore"));
		                    
		                    
		if (GUI.Button(new Rect(0, height/3f, width/2f, height), hiscores))
		{
			Application.LoadLevel(3);
		}
	}



	void Update() 
	{
		// x is scaled by 20 and y by 15, and z is inverted; acceleration (0.1, -1, 0) gives
		// gravity (2, -15, 0).
		dir = new Vector3(Input.acceleration.x * 20, Input.acceleration.y * 15, -Input.acceleration.z);
		Physics.gravity = dir;

		time -= Time.deltaTime;

		if (time <= 0 && connect.isDone)
				{
					Connect();
					// The huge timer keeps Connect from running again in this scene.
					time = 1000000;
				}
	}

	void Connect()
	{
		if (connect.isDone && connect.error == null) {
			PlayerPrefs.SetString("hiscoretxt", connect.text);

		}
		else if (connect.error != null) {
			Debug.Log("Error");
		}
	}
}
