/*
 * Builds the menu scene in code. Each object is a new GameObject whose components are added and
 * whose references are set by hand. Every component lands in Engine's fresh list, so its Awake and
 * Start run on the next Engine step rather than at construction. Callers therefore construct a
 * Scene, run at least one frame, and only then call Home. Spawn adds one zone and one obstacle on
 * demand, Touch hands in a press and a release on consecutive frames, and Set writes Scroller's
 * private level tables by reflection.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Creates and wires in code what the menu scene file would, as the scene loader does.
/// </summary>
public class Scene
{
	public Music_Controller music;
	public AudioSource[] sources = new AudioSource[4];
	public Transform[] lines;
	public GameManager g_manager;
	public Color_Controller color_manager;
	public Color[] colors = { new Color(1, 0.3f, 0.3f), new Color(0.3f, 1, 0.3f), new Color(0.3f, 0.3f, 1) };
	public Menu menu;
	public Scroller scroller;
	public GameObject[] locks = new GameObject[3];
	public anim_event_home home;
	public Tutorial tutorial;
	public Character character;
	public GameObject[] hints = new GameObject[4];
	public Zone zone;
	public Obstacle obstacle;

	public Scene()
	{
		// A new launch: the game's static state starts over.
		GameManager.game_ready = false;
		// all_crystall is not reset here, because GameManager.Start reloads it from PlayerPrefs on
		// the first frame.
		GameManager.current_level = 0;

		// Camera.main is set only in the camera's Awake, so it stays unset until the first frame
		// runs.
		Add<Camera>("Main Camera");

		music = Add<Music_Controller>("Music");
		// All four sources sit on one object, where GetComponent would find only the first, so
		// each is kept in sources and handed to the controller by index.
		for(int i = 0; i < 4; i++)
		{
			sources[i] = music.gameObject.AddComponent<AudioSource>();
		}
		music.a_menu_source = sources[0];
		music.b_menu_source = sources[1];
		music.a_game_source = sources[2];
		music.b_game_source = sources[3];
		// Each clip lasts 30 s, which is 240000 samples at 8000 Hz. A source stops by itself once
		// its time reaches the clip's length.
		music.clips = new[] { Tone("menu", 30, 220), Tone("game", 30, 330) };

		lines = new[] { Add<Transform>("line_left"), Add<Transform>("line_right") };
		Add<Music_Effect>("Music_Effect").lines = lines;

		g_manager = Add<GameManager>("GameManager");
		g_manager.play_button = new GameObject("play_button");
		g_manager.music = music;

		color_manager = Add<Color_Controller>("Color_Controller");
		color_manager.colors = colors;
		color_manager.sprites = new[] { Add<SpriteRenderer>("background") };

		scroller = Add<Scroller>("Scroller");
		// The third argument is the local x, so before_p sits at x = -2 and after_p at x = 2, one
		// on each side of the centre.
		scroller.before_p = Add<Transform>("before_p", null, -2);
		scroller.after_p = Add<Transform>("after_p", null, 2);
		scroller.distance_item = 1.5f;
		// A collider's size stays zero unless it is set, and OverlapPoint on a zero box holds only
		// at its exact centre, so only a press at (0, 0) hits select_zone.
		scroller.select_zone = Add<Collider2D>("select_zone");
		scroller.scroll_zone = Add<Collider2D>("scroll_zone");
		// 8 × 3 around the origin: a point counts when |x| ≤ 4 and |y| ≤ 1.5.
		scroller.scroll_zone.size = new Vector2(8, 3);
		scroller.lvl_name = Add<TextMesh>("lvl_name");
		scroller.items = new List<Transform>();
		for(int i = 0; i < 3; i++)
		{
			scroller.items.Add(Item());
			// The lock is created before its price text, so the text becomes the lock's first
			// child, which Print reads through GetChild(0).
			locks[i] = new GameObject("lock");
			Add<TextMesh>("price", locks[i].transform);
		}
		// This is the same array, not a copy, so the locks the scroller shows and hides are the
		// ones Print reports.
		scroller._lock = locks;
		scroller.a_source = Add<AudioSource>("click");
		// The click lasts 0.1 s, or 800 samples, and its source stops by itself about 7 frames
		// after it starts.
		scroller.a_source.clip = Tone("click", 0.1f, 880);
		// There is one entry per level, by index: names, locked flags, colours and prices, with
		// level 0 open.
		Set("lvl_names", new[] { "Intro", "Arsenal", "Geometry" });
		Set("lvl_lock", new[] { false, true, true });
		Set("lvl_colors", colors);
		Set("lvl_prices", new[] { -1, 100, 250 });
		scroller.color_manager = color_manager;
		scroller.g_manager = g_manager;

		menu = Add<Menu>("Menu");
		menu.no_money_anim = Animated(menu.gameObject, "no_money_anim");
		menu.scroller = scroller;
		menu.music = music;
		// Scroller and Menu point at each other, so both have to exist before the first frame.
		scroller.menu = menu;

		// SendMessage on this object reaches every component on it, and that is how Home's events
		// reach anim_event_home.
		home = Add<anim_event_home>("home");
		home.menu = menu;
		tutorial = Add<Tutorial>("Tutorial");
		character = Add<Character>("Character");

		// These plain objects serve as originals. Their copies get "(Clone)" added to the name,
		// which is how Print and the tests count the hints shown.
		string[] hint_names = { "hint_big_small", "hint_right", "hint_left", "hint_jump" };
		for(int i = 0; i < 4; i++)
		{
			hints[i] = new GameObject(hint_names[i]);
		}
	}

	/// <summary>A level item: a sprite with a child that plays the open and close animations.</summary>
	public static Transform Item()
	{
		// The open clip is the Animation's default, so Play() with no name runs it. The close clip
		// is registered under its own name for Play(name).
		var item = Add<SpriteRenderer>("item").transform;
		var anim = Animated(new GameObject("item_anim"), "lvl_open_anim");
		anim.transform.parent = item;
		anim.AddClip(new AnimationClip { name = "lvl_close_anim", length = 0.5f }, "lvl_close_anim");
		return item;
	}

	/// <summary>The home animation: its events call Run, then Run_2 a moment later.</summary>
	public void Home()
	{
		// SendMessage calls the named method by reflection on every component of the home object.
		// The 64 frames in between let one second pass before the second event.
		home.gameObject.SendMessage("Run", null);
		Engine.Run(1);
		home.gameObject.SendMessage("Run_2", null);
	}

	/// <summary>What the level's generator does with one zone and one obstacle.</summary>
	public void Spawn(State state)
	{
		// Positions add up along parents: zone_parent is at (6, 0), the zone at (6, 0), pick_point
		// at (7, 1) and tutor_point at (6, 2).
		var parent = Add<Transform>("zone_parent", null, 6);
		zone = Add<Zone>("zone", parent);
		zone.destroy = true;
		zone.pick_point = Add<Transform>("pick_point", zone.transform, 1, 1);
		zone.tutor_point = Add<Transform>("tutor_point", zone.transform, 0, 2);
		zone.tutor_prefs = hints;
		// The crystal is the zone's sibling under zone_parent and stays hidden until
		// Show_Crystall.
		zone.this_crystall = Add<Transform>("crystall", parent).gameObject;
		zone.this_crystall.SetActive(false);

		obstacle = Add<Obstacle>("obstacle");
		obstacle.obstacle_state = state;
		obstacle.music_affect = true;
		obstacle.change_color = true;
		// There are two parts, the second mirrored with a starting x scale of -1, and by_music
		// holds the same transforms as sp_obs.
		obstacle.sp_obs = new[] { Add<SpriteRenderer>("part", obstacle.transform), Add<SpriteRenderer>("part_mirrored", obstacle.transform) };
		obstacle.by_music = new[] { obstacle.sp_obs[0].transform, obstacle.sp_obs[1].transform };
		obstacle.init_scales = new[] { new Vector2(1, 1), new Vector2(-1, 1) };
		obstacle.anim = Animated(obstacle.gameObject, "obstacle_anim");
		obstacle.delay = 0.5f;

		zone.Combine_Obstacle(obstacle);
		tutorial.Check_Obstacle(obstacle, zone);
		zone.Show_Crystall(true);
	}

	/// <summary>Hands in a press at one point and a release at another, a frame each.</summary>
	public void Touch(float x1, float y1, float x2, float y2)
	{
		// Engine.Step clears both flags at the end of each frame, so the press is seen on one
		// frame and the release on the next, and 2/64 s pass. A tap passes the same point twice.
		Input.mousePosition = new Vector3(x1, y1, 0);
		Input.pressed = true;
		Engine.Step(Engine.step);
		Input.mousePosition = new Vector3(x2, y2, 0);
		Input.released = true;
		Engine.Step(Engine.step);
	}

	/// <summary>
	/// The GameObject constructor already adds a Transform, so GetComponent comes first and
	/// Add&lt;Transform&gt; returns that Transform instead of adding a second.
	/// </summary>
	private static T Add<T>(string name, Transform parent = null, float x = 0, float y = 0) where T : Component, new()
	{
		var obj = new GameObject(name);
		obj.transform.parent = parent;
		obj.transform.localPosition = new Vector3(x, y, 0);
		return obj.GetComponent<T>() ?? obj.AddComponent<T>();
	}

	private static Animation Animated(GameObject obj, string clip_name)
	{
		// The clip is both the default and registered under its own name, so this[clip.name] finds
		// its state.
		var anim = obj.AddComponent<Animation>();
		anim.clip = new AnimationClip { name = clip_name, length = 0.5f };
		anim.AddClip(anim.clip, clip_name);
		return anim;
	}

	// Blank placeholder audio: a plain tone at 8 kHz.
	private static AudioClip Tone(string name, float seconds, float hz)
	{
		// The length truncates to whole samples: 30 s gives 240000.
		var data = new float[(int)(seconds * 8000)];
		for(int i = 0; i < data.Length; i++)
		{
			// Sample i falls at time i / 8000 s, with an amplitude of 0.5.
			data[i] = 0.5f * (float)System.Math.Sin(2 * System.Math.PI * hz * i / 8000);
		}
		var clip = AudioClip.Create(name, data.Length, 1, 8000, false);
		clip.SetData(data, 0);
		return clip;
	}

	private void Set(string field, object value)
	{
		// field names a private instance field of Scroller. A wrong name gives a null FieldInfo,
		// and SetValue then throws.
		typeof(Scroller).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(scroller, value);
	}
}
