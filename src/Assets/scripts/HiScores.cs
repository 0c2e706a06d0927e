/*
 * Shows the online score table. Start posts a form to the score server. Update waits at least
 * three seconds and for the request to finish, then calls Connect. Connect stores the response
 * text in PlayerPrefs under "hiscoretxt", and Parse splits it on '!' into entries, which OnGUI
 * draws as numbered rows. Connect runs only once, because Update then pushes the timer a million
 * seconds out.
 */
using UnityEngine;
using System;
using System.Text;

public class HiScores : MonoBehaviour {
	
	private string scores;
	private string parsed;
	public Texture2D back;
	private int i;
	/// <summary>
	/// Parse fills this using the field i as the next slot; a blank line still advances i and
	/// leaves its slot null.
	/// </summary>
	private string[] entries = new string[30];

	private WWWForm form;
	private WWW connect;
	private float time = 3;
	// Use this for initialization
	void Start ()
	{
		form = new WWWForm ();
		form.AddField ("name", "Player");
		connect = new WWW ("http://scores.example/getrezbubble.php", form);
		PlayerPrefs.GetInt ("hiscore");
	}

	void Update()
	{
		time -= Time.deltaTime;
		if (time <= 0 && connect.isDone)
		{
			Connect ();
			time = 1000000;
		}

	}

	void Parse()
	{
		scores = PlayerPrefs.GetString ("hiscoretxt");
		string[] lines = scores.Split('!');
		foreach (string line in lines) {
			if (line.Trim() != string.Empty) {
				entries[i] = line;
			}
			
			i++;
		}
	}
	
	void OnGUI ()
	{
		int fonts_size = Screen.height / 23;
		float width = Screen.width * 0.4f;
		float height = fonts_size;
		

		for(int i = 0; i < 20; i++) {

			// A null slot, whether not yet filled or skipped as blank, draws the waiting message
			// instead of a row.
			if(entries[i] == null) {

				GUI.skin.label.fontSize = GUI.skin.button.fontSize = GUI.skin.box.fontSize = GUI.skin.label.fontSize = fonts_size - 2;
				GUI.Label(new Rect(width, 0, width, 200), "WAIT 3 SECONDS =) \n OR CONNECTION UNAIVAILABLE =(");

			}
			else {
				GUI.Label(new Rect(width, height, width, fonts_size + 5), (i + 1)+ ":" + entries[i]); 
				height += fonts_size + 2;
			}

		}
				if (GUI.Button(new Rect(0, 0, width*0.5f, width*0.5f), back))
				Application.LoadLevel (0);
		
		}

	
	void Connect()
	{
		if (connect.isDone && connect.error == null) {
			PlayerPrefs.SetString ("hiscoretxt", connect.text);
			Parse ();
		}
		else if (connect.error != null) {
			Debug.Log ("Error");
		}
	}
}
