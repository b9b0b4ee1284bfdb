/*
 * Each frame sums the absolute values of detail output samples from channel 0 into the static
 * packagedData, which Obstacle also reads, and once the game is ready stretches two lines with it.
 */
using UnityEngine;

public class Music_Effect : MonoBehaviour 
{
	public Transform[] lines;
	public int detail = 512;
	public float amplitude = 0.001f;
	public static float packagedData;
	public static float coeff;

	void Start () 
	{
		coeff = 1;
	}

	void Update () 
	{
		float[] data = new float[detail];

		AudioListener.GetOutputData(data, 0);

		packagedData = 0;

		for (int i = 0; i < data.Length; i++)
		{
			packagedData += System.Math.Abs(data[i]);
		}

		if(GameManager.game_ready)
		{
			// With coeff 1, a sum of 25 gives x scale 25 / 50 + 0.6 = 1.1.
			lines[0].localScale = new Vector3(packagedData / 50 * coeff + 0.6f, 160, 1);
			lines[1].localScale = new Vector3(packagedData / 50 * coeff + 0.6f, 160, 1);
		}
	}
}
