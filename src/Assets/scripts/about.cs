/*
 * Shows an about image and a back button that loads scene 0. Sizes come from the screen size read
 * when the component is created.
 */
using UnityEngine;

public class about : MonoBehaviour {

	public Texture2D aboutT;
	public Texture2D back;

	float width = Screen.width * 0.28f;
	float height = Screen.height * 0.2f;

	// Use this for initialization
	void Start () {
	
	}
	
	void OnGUI () {

		GUI.Label(new Rect(width, Screen.height / 7, width*2,  width*1), aboutT);

		if (GUI.Button(new Rect(0, 0, width, height), back))
		Application.LoadLevel(0);
		}

		void Update() 
		{
		}

}
