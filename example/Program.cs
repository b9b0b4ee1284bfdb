// Does the engine's part: builds the menu scene, runs the frames, hands in the player's input and
// prints what the screen would show.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

// PlayerPrefs has to be open before the first frame, because GameManager.Start reads the saved
// "crystall" count during the first Engine step.
PlayerPrefs.Open("prefs.txt");
var scene = new Scene();
// 0.1 s is 7 frames of 1/64 s, since 6.4 is rounded up by Run's loop. The first frame calls Awake
// and Start on every component the Scene constructor added, before Home sends its events.
Engine.Run(0.1f);
scene.Home();
Print();

string line;
while((line = Console.ReadLine()) != null)
{
	var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	// A missing word throws IndexOutOfRangeException and a bad number throws FormatException, and
	// both are caught below. The invariant culture reads "0.5" the same in every locale.
	float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
	try
	{
		// An empty line splits into an empty array, so w[0] throws and the usage line is printed.
		switch(w[0])
		{
		case "tap":
			scene.Touch(F(1), F(2), F(1), F(2));
			break;
		case "drag":
			scene.Touch(F(1), F(2), F(3), F(4));
			break;
		case "wait":
			Engine.Run(F(1));
			break;
		case "play":
			if(scene.g_manager.play_button.activeSelf) scene.g_manager.Play();
			else Console.WriteLine("the play button is hidden");
			break;
		case "home":
			scene.Home();
			break;
		case "spawn":
			// Enum.Parse is case-sensitive here, so "Big" throws ArgumentException and the usage
			// is shown.
			scene.Spawn(Enum.Parse<State>(w[1]));
			break;
		// If no obstacle has been spawned, "animate" falls through to the default case and prints
		// the usage.
		case "animate" when scene.obstacle != null:
			scene.obstacle.Animate();
			break;
		default:
			throw new FormatException();
		}
	}
	catch(Exception e) when(e is FormatException or IndexOutOfRangeException or ArgumentException)
	{
		Console.WriteLine("usage: tap X Y | drag X1 Y1 X2 Y2 | wait S | play | home | spawn big|small|right|left|jump | animate");
		// continue skips Print, so a bad line leaves the screen unchanged.
		continue;
	}
	Print();
}

void Print()
{
	int level = GameManager.current_level;
	// The price is the text of the lock's first child, the TextMesh the Scene puts under each
	// lock. current_level indexes the three locks, so it must stay between 0 and 2.
	var price = scene.locks[level].transform.GetChild(0).GetComponent<TextMesh>().text;
	Console.WriteLine($"> level {level} {scene.scroller.lvl_name.text} | lock {(scene.locks[level].activeSelf ? "shown, price " + price : "open")} | crystals {GameManager.all_crystall} | play button {(scene.g_manager.play_button.activeSelf ? "shown" : "hidden")}");
	Console.WriteLine($"  colour {Color_Controller.Get_Global_Color()} | no-money animation {(scene.menu.no_money_anim.isPlaying ? "playing" : "still")} | game_ready {GameManager.game_ready} | visualiser x {scene.lines[0].localScale.x:0.00}");
	string[] names = { "menu a", "menu b", "game a", "game b" };
	Console.WriteLine("  music " + string.Join(", ", scene.sources.Select((s, i) => $"{names[i]}: {(s.isPlaying ? s.clip.name : "stopped")} {s.volume:0.00}")));
	var o = scene.obstacle;
	if(o == null) return;
	// A removed object only leaves Engine.objects, so membership there is what tells "there" from
	// "gone".
	Console.WriteLine($"  obstacle {(Engine.objects.Contains(o.gameObject) ? "there" : "gone")} at {o.transform.position}, pick point {scene.zone.pick_point.position} | parts {o.by_music[0].localScale.x:0.00} and {o.by_music[1].localScale.x:0.00} | colour {o.sp_obs[0].color} | animation speed {o.anim[o.anim.clip.name].speed}");
	// Hints are counted as live objects whose names carry the "(Clone)" suffix that Instantiate
	// adds. A zone with no parent counts as gone because Contains(null) is false.
	Console.WriteLine($"  zone parent {(Engine.objects.Contains(scene.zone.transform.parent?.gameObject) ? "there" : "gone")} | crystal {(scene.zone.this_crystall.activeSelf ? "shown" : "hidden")} | hints {Engine.objects.Count(g => g.name.EndsWith("(Clone)"))} | is_tutorial {scene.tutorial.is_tutorial} | " + string.Join(" ", new[] { "big", "small", "left", "right", "jump" }.Select(k => $"tutor_{k}={PlayerPrefs.GetInt("tutor_" + k)}")));
}
