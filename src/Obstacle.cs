/*
 * Sets up one spawned obstacle: optional destruction after 5 seconds, recoloring to the global
 * color, scaling chosen transforms with the music level in Music_Effect.packagedData, and a
 * reverse-then-forward animation. Animate turns the music scaling off.
 */
using UnityEngine;
using System.Collections;

public enum State { big, small, right, left, jump };
public enum Size { big, small };

public class Obstacle : MonoBehaviour 
{
	public State obstacle_state;
	public Size obstacle_size;
	public float zone_time;
	public bool music_affect;

	[Space(20f)]
	public bool _animate;
	public Animation anim;
	public float delay;

	[Space(20f)]
	public bool change_color;
	public SpriteRenderer[] sp_obs;

	[Space(20f)]
	public Transform[] by_music;
	public Vector2[] init_scales;
	private float[] x_signs;
	private float[] y_signs;

	[Space(20f)]
	public bool destroy = true;

	void Start()
	{
		if(destroy == true)
		{
			Destroy(gameObject, 5);
		}

		if(change_color)
		{
			Change_Color();
		}

		if(music_affect)
		{
			// Signs are stored so the music pushes each transform away from zero along its own
			// axis; init_scales needs an entry for each by_music transform.
			x_signs = new float[init_scales.Length];
			y_signs = new float[init_scales.Length];

			for(int i = 0; i < x_signs.Length; i++)
			{
				x_signs[i] = Mathf.Sign(init_scales[i].x);
				y_signs[i] = Mathf.Sign(init_scales[i].y);
			}
		}
	}

	void Update()
	{
		if(music_affect)
		{
			for(int i = 0; i < by_music.Length; i++)
			{
				// Example: init scale (-2, 1) with packagedData 40 gives (-2.2, 1.2).
				by_music[i].localScale = new Vector3(init_scales[i].x + x_signs[i] * Music_Effect.packagedData / 200, init_scales[i].y + y_signs[i] * Music_Effect.packagedData / 200, 1);
			}
		}
	}

	public void Change_Color()
	{
		for(int i = 0; i < sp_obs.Length; i++)
		{
			sp_obs[i].color = Color_Controller.Get_Global_Color();
		}
	}

	public void Animate()
	{
		if(anim != null) StartCoroutine("Anim");
		music_affect = false;
	}

	private IEnumerator Anim()
	{
		anim[anim.clip.name].time = 0f;
		anim[anim.clip.name].speed = -1f;
		anim.Play();

		// The clip plays backwards from time 0 for delay scaled by Character.Get_Coef(), then
		// plays forwards.
		yield return new WaitForSeconds(delay * Character.Get_Coef());

		anim[anim.clip.name].speed = 1f;
		anim.Play();
	}
}
