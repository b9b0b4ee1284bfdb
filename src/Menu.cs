using UnityEngine;

public class Menu : MonoBehaviour 
{
	public Animation no_money_anim;
	public Scroller scroller;
	public Music_Controller music;

	public void No_Money()
	{
		no_money_anim.Play();
	}

	/// <summary>
	/// The home animation's middle, while the screen is covered: a running game ends, its music
	/// gives way to the menu music, and the picker is set on the level played.
	/// </summary>
	public void home_2()
	{
		if(GameManager.game_ready)
		{
			GameManager.game_ready = false;
			music.Stop_Game_Music(1);
			music.StartCoroutine(music.Start_Menu_Ambient(2, 1));
		}

		scroller.Init(GameManager.current_level);
	}

	// The animation's end: the picker takes input.
	public void home_3()
	{
		scroller.ready = true;
	}
}
