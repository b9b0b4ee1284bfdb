using UnityEngine;

public class GameManager : MonoBehaviour 
{
	public static bool game_ready;
	public static int current_level;
	public static int all_crystall;
	public GameObject play_button;
	public Music_Controller music;

	void Start()
	{
		all_crystall = PlayerPrefs.GetInt("crystall");
	}

	public void Add_Crystall(int n)
	{
		all_crystall += n;
		PlayerPrefs.SetInt("crystall", all_crystall);
	}

	public void Set_Level(int i)
	{
		current_level = i;
	}

	public void Activate_Play(bool b)
	{
		play_button.SetActive(b);
	}

	// The play button's action: the menu music fades out and the game music starts.
	public void Play()
	{
		game_ready = true;
		music.Stop_Menu_Music(1);
		music.StartCoroutine(music.Start_Game_Ambient(2, 1));
	}
}
