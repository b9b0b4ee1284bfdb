/*
 * Plays looping ambient music for the menu and the game on two AudioSource pairs, fading volume
 * with iTween and chaining clips with the Fade_Audio coroutine. Start_Menu_Ambient or
 * Start_Game_Ambient waits, starts a clip on the a source, ramps both sources of the pair up
 * through the fade_on_* callbacks, then hands the pair to Fade_Audio. Fade_Audio keeps swapping
 * the two sources so each next clip starts before the current one ends. Stop_Menu_Music and
 * Stop_Game_Music halt that chain and ramp the pair down, and their oncomplete callback stops both
 * sources.
 */
using UnityEngine;
using System.Collections;

public class Music_Controller : MonoBehaviour 
{
	public AudioSource a_menu_source;
	public AudioSource b_menu_source; 
	public AudioSource a_game_source;
	public AudioSource b_game_source; 
	public AudioClip[] clips;

	void Start()
	{
		// Menu music begins 2 seconds after start and fades in over 2 seconds.
		StartCoroutine(Start_Menu_Ambient(2, 2));
	}

	public IEnumerator Start_Menu_Ambient(float t_fade, float t_start) 
	{
		yield return new WaitForSeconds(t_start);

		int[] _indexes = new int[]{0};
		int last_index = _indexes[0];
		a_menu_source.clip = clips[last_index];
		a_menu_source.Play();

		// iTween calls fade_on_menu by name with values from 0 to 0.2, and that callback sets both
		// menu sources, so the pair always shares one volume.
		iTween.ValueTo(gameObject, iTween.Hash
		              ("from", 0, "to", 0.2f, "time", t_fade, 
		"onupdate", "fade_on_menu", 
		              "easetype", iTween.EaseType.linear));

		// Fade_Audio reads this array by position: playing source, idle source, overlap seconds,
		// initial delay, an extra float, clip index pool, last clip index, repeat flag; the order
		// must match the casts in Fade_Audio.
		StartCoroutine("Fade_Audio", new object[] { a_menu_source, b_menu_source, 6.0f, 0.0f, 0.5f, _indexes, last_index, true });
	}

	public IEnumerator Start_Game_Ambient(float t_fade, float t_start)
	{
		yield return new WaitForSeconds(t_start);

		int[] _indexes = new int[]{1,1};
		// Both pool entries are 1, so the pick is always clip 1.
		int last_index = _indexes[Random.Range(0, _indexes.Length)];
		a_game_source.clip = clips[last_index];
		a_game_source.Play();
		
		iTween.ValueTo(gameObject, iTween.Hash
		              ("from", 0, "to", 0.35f, "time", t_fade, 
		"onupdate", "fade_on_game", 
		              "easetype", iTween.EaseType.linear));

		StartCoroutine("Fade_Audio", new object[] { a_game_source, b_game_source, 6.0f, 0.0f, 0.5f, _indexes, last_index, true });
	}

	public void Stop_Menu_Music(float t)
	{
		// Stopping by name ends every Fade_Audio chain started by name on this component, menu and
		// game alike.
		StopCoroutine("Fade_Audio");
		            
		iTween.ValueTo(gameObject, iTween.Hash
		              ("from", a_menu_source.volume, "to", 0, "time", t, 
		              	"onupdate", "fade_off_menu",
		              	"oncomplete", "on_fade_complete_menu",
		              	"easetype", iTween.EaseType.linear));
	}

	public void Stop_Game_Music(float t)
	{
		StopCoroutine("Fade_Audio");
		            
		iTween.ValueTo(gameObject, iTween.Hash
		              ("from", a_game_source.volume, "to", 0, "time", t, 
		              	"onupdate", "fade_off_game",
		              	"oncomplete", "on_fade_complete_game",
		              	"easetype", iTween.EaseType.linear));
	}

	private void fade_on_menu(float var)
	{
		a_menu_source.volume = var;
		b_menu_source.volume = var;
	}

	private void fade_off_menu(float var)
	{
		a_menu_source.volume = var;
		b_menu_source.volume = var;
	}

	private void on_fade_complete_menu()
	{
		a_menu_source.Stop();
		b_menu_source.Stop();
	}

	private void fade_on_game(float var)
	{
		a_game_source.volume = var;
		b_game_source.volume = var;
	}

	private void fade_off_game(float var)
	{
		a_game_source.volume = var;
		b_game_source.volume = var;
	}

	private void on_fade_complete_game()
	{
		a_game_source.Stop();
		b_game_source.Stop();
	}

	private IEnumerator Fade_Audio(object[] parms)
	{
		yield return new WaitForSeconds((float)parms[3]);

		// The idle source waits for the clip length minus the overlap: a 30 s clip with a 6 s
		// overlap starts the next clip after 24 s.
		float fade_time = clips[((int[])parms[5])[(int)parms[6]]].length - (float)parms[2];
		yield return new WaitForSeconds(fade_time);
		((AudioSource)parms[1]).Stop();

		int last_index = 0;
		if(((int[])parms[5]).Length == 1)
		{
			last_index = ((int[])parms[5])[0];
			((AudioSource)parms[1]).clip = clips[last_index];
		}
		else if(((int[])parms[5]).Length > 1)
		{
			var temp = new System.Collections.Generic.List<int>();
			var indexes = (int[])parms[5];
			last_index = (int)parms[6];

			for(int i = 0; i < indexes.Length; i++)
			{
				temp.Add(indexes[i]);
			}

			// Remove drops only one copy of the last index, so a pool with repeats can still yield
			// it: pool {1,1} with last 1 leaves {1}.
			temp.Remove(last_index);
			var current_index = temp[Random.Range(0, temp.Count)];
			last_index = current_index;

			((AudioSource)parms[1]).clip = clips[current_index];
		}

		((AudioSource)parms[1]).Play();

		if((bool)parms[7] == true)
		{
			// Swapping the first two arguments makes the source just started the playing one for
			// the next round, so the two sources alternate.
			StartCoroutine("Fade_Audio", new object[] { parms[1], parms[0], parms[2], parms[3], parms[4], parms[5], last_index, parms[7] });
		}
	}
}
