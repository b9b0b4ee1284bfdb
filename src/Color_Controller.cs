using UnityEngine;

public class Color_Controller : MonoBehaviour 
{
	public Color[] colors;
	public SpriteRenderer[] sprites;
	private static Color global_color;

	// Makes the level's colour the global one and paints the sprites with it.
	public void Set_Colors(int index)
	{
		global_color = colors[index];

		for(int i = 0; i < sprites.Length; i++)
		{
			sprites[i].color = global_color;
		}
	}

	public static Color Get_Global_Color()
	{
		return global_color;
	}
}
