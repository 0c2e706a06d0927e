/*
 * Spawns copies of bublik every 0.1 seconds until 10000 exist, with random rotation, and zeroes
 * the stored score at start.
 */
using UnityEngine;

public class spawnmenu : MonoBehaviour 
{
	
	public GameObject bublik;
	
	private int quantity;

	private float timer_gr = 0.5f;
	private float timer = 0.1f; //время спавна

	private Vector3 dir ;
	// Use this for initialization
	void Start () 
	{

		PlayerPrefs.SetInt ("score", 0);
	}
	
	void Spawn() 
	{
		// Integer Random.Range excludes its maximum, so the x offset is -12 to 11 and the y offset
		// is -4 to 0.
		Instantiate(bublik, new Vector3(transform.position.x + Random.Range(-12, 12), transform.position.y + Random.Range(-4, 1), transform.position.z), Random.rotation);
					
	}
	
	// Update is called once per frame
	void Update () 
	{

		if (quantity < 10000) {
			timer -= Time.deltaTime;
				}
		if (timer <= 0 && quantity < 10000) 
		{
			Spawn();	
			quantity++;
			timer = 0.1f;
		}
	}

}
