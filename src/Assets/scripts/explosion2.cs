/*
 * Does the same as the left-hand explosion button, but places the button in the bottom-right
 * corner. When the cooldown has run out, a press applies explosion force 999, radius 20, to every
 * rigidbody near this object.
 */
using UnityEngine;

public class explosion2 : MonoBehaviour {

	float radius = 20;
	float power = 999;
	float timer = 0.3f;
	
	private float width;
	private float height;
	private float widthscr;
	private float heightscr;
	// Use this for initialization
	void Start () 
	{
		// On a 1920-wide screen, x is 1920 - 384 = 1536, so the button ends at the right edge.
		width = Screen.width - Screen.width * 0.2f;
		height = Screen.height - Screen.height * 0.2f;
		widthscr = Screen.width * 0.2f;
		heightscr = Screen.height * 0.2f;
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	void OnGUI()
	{
		timer -= Time.deltaTime;
		if (GUI.Button(new Rect(width, height, widthscr, heightscr), " "))
		{
			if (timer < 0)
			{
		Vector3 explosionPos = transform.position;
		Collider[] colliders = Physics.OverlapSphere(explosionPos, radius);
		foreach (Collider hit in colliders)
				{
				if (hit && hit.rigidbody)
				hit.rigidbody.AddExplosionForce(power, explosionPos, radius, 10.0f);
				}
		timer = 0.3f;
			}
		}
		}
}
