/*
 * Forwards Run and Run_2 to menu.home_2 and menu.home_3.
 */
using UnityEngine;

public class anim_event_home : MonoBehaviour 
{
	public Menu menu;
	
	public void Run()
	{
		menu.home_2();
	}

	public void Run_2()
	{
		menu.home_3();
	}
}
