/*
 * Decides from five PlayerPrefs counters whether tutorial mode is on, and on level 0 shows a hint
 * for each obstacle type until its counter reaches 3.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour 
{
	public bool is_tutorial;

	private void Awake()
	{
		Tuts_Check();
	}

	/// <summary>
	/// Tutorial mode ends only when all five stored counters have reached 2.
	/// </summary>
	private void Tuts_Check()
	{
		int[] arr = new int[5] 
		{
			PlayerPrefs.GetInt("tutor_big"), 
			PlayerPrefs.GetInt("tutor_small"), 
			PlayerPrefs.GetInt("tutor_left"), 
			PlayerPrefs.GetInt("tutor_right"), 
			PlayerPrefs.GetInt("tutor_jump")
		};

		int count = 0;
		for(int i = 0; i < arr.Length; i++)
		{
			if(arr[i] >= 2) count++;
		}

		is_tutorial = true;
		if(count == 5) is_tutorial = false;
	}

	public void Check_Obstacle(Obstacle obs, Zone zone)
	{
		if(GameManager.current_level == 0)
		{
			// The key uses the State name, matching the keys read in Tuts_Check. Counters go 0, 1,
			// 2, 3, so each type shows three hints, while is_tutorial clears once all reach 2.
			int count = PlayerPrefs.GetInt("tutor_" + obs.obstacle_state.ToString());

			if(count != 3)
			{
				count++;
				zone.Show_Tutor(obs.obstacle_state);
				PlayerPrefs.SetInt("tutor_" + obs.obstacle_state.ToString(), count);
				Tuts_Check();
			}
		}
	}
}
