/*
 * Holds one track segment's obstacle, crystal and tutorial hints: Combine_Obstacle snaps an
 * obstacle to pick_point and keeps it, Show_Crystall toggles the crystal, and Show_Tutor spawns a
 * hint that is destroyed after 4 seconds.
 */
using UnityEngine;

public class Zone : MonoBehaviour 
{
	public Transform end_point;
	public Transform pick_point;
	public Transform crystall_point;
	public Transform tutor_point;
	public int size;
	public Obstacle this_obstacle;
	public GameObject this_crystall;

	public GameObject[] tutor_prefs;

	public bool can_generate = true;
	public bool destroy;

	//перетаскиваем сюда obstacle
	public void Combine_Obstacle(Obstacle obs)
	{
		obs.transform.position = pick_point.position;
		this_obstacle = obs;
	}

	public void Show_Crystall(bool b)
	{
		this_crystall.SetActive(b);
	}

	public void Show_Tutor(State st)
	{
		// big and small share tutor_prefs[0]; right, left and jump use 1, 2 and 3, so at least
		// four prefabs are needed.
		switch(st)
		{
		case State.big:

			GameObject obj_big = Instantiate(tutor_prefs[0], tutor_point.position, Quaternion.identity) as GameObject;
			Destroy(obj_big, 4);

			break;

		case State.small:

			GameObject obj_small = Instantiate(tutor_prefs[0], tutor_point.position, Quaternion.identity) as GameObject;
			Destroy(obj_small, 4);

			break;

		case State.right:

			GameObject obj_r = Instantiate(tutor_prefs[1], tutor_point.position, Quaternion.identity) as GameObject;
			Destroy(obj_r, 4);

			break;

		case State.left:

			GameObject obj_l = Instantiate(tutor_prefs[2], tutor_point.position, Quaternion.identity) as GameObject;
			Destroy(obj_l, 4);

			break;

		case State.jump:

			GameObject obj_j = Instantiate(tutor_prefs[3], tutor_point.position, Quaternion.identity) as GameObject;
			Destroy(obj_j, 4);

			break;
		}
	}

	void Start()
	{
		// Destroys the parent object, so a Zone with destroy set must have a parent.
		if(destroy == true)
		{
			Destroy(transform.parent.gameObject, 5);
		}
	}
}
