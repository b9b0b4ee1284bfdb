/*
 * Keeps the last awakened Character in a static so that Get_Coef can read its coef.
 */
using UnityEngine;

public class Character : MonoBehaviour 
{
	public float coef = 1;
	private static Character character;

	void Awake()
	{
		character = this;
	}

	public static float Get_Coef()
	{
		return character.coef;
	}
}
