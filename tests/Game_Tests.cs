/*
 * Runs the example Scene through xUnit facts. Launch clears Engine's static lists and time, opens
 * prefs from a temp file or memory only, builds the scene, runs its first frames and fires the
 * home events. Each test then hands in taps and spawns, advances time with Engine.Run and asserts
 * on sources, scroller, locks, crystals, hints and objects. Run(t) steps ceil(t × 64) frames of
 * 1/64 s, so 0.7 s is 45 frames and 4.9 s is 314, and times add up across calls within a test.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static, so all tests sit in one class and run one after another.
public class Game_Tests
{
	private static Scene Launch(string prefs = null)
	{
		// Reset comes first because the Scene constructor adds to Engine's lists. Without it, an
		// earlier test's objects and routines would keep running.
		Engine.Reset();
		PlayerPrefs.Open(prefs);
		var s = new Scene();
		Engine.Run(0.1f);
		s.Home();
		return s;
	}

	private static string Prefs(params string[] lines)
	{
		// Each argument becomes one key=value line, which PlayerPrefs.Open splits at '='.
		var file = Path.GetTempFileName();
		File.WriteAllLines(file, lines);
		return file;
	}

	/// <summary>
	/// Copies from Instantiate end in "(Clone)", and removed ones are no longer in Engine.objects,
	/// so only hints still shown are counted.
	/// </summary>
	private static int Hints() => Engine.objects.Count(g => g.name.EndsWith("(Clone)"));

	private static void Tap(Scene s, float x)
	{
		// A tap at (x, 0), then 45 frames, so the next step starts 0.7 s later.
		s.Touch(x, 0, x, 0);
		Engine.Run(0.7f);
	}

	[Fact]
	public void Menu_music_fades_in_and_its_sources_take_turns()
	{
		var s = Launch();
		// Times count from the home events: 0.8 s (52 frames), then about 3.0 s, 25.1 s and 49.1 s
		// in total.
		Engine.Run(0.8f);
		Assert.False(s.sources[0].isPlaying);
		Engine.Run(2.2f);
		Assert.True(s.sources[0].isPlaying);
		Assert.Equal(s.music.clips[0], s.sources[0].clip);
		Assert.Equal(0.2f, s.sources[0].volume);
		Assert.False(s.sources[1].isPlaying);
		Engine.Run(22.1f);
		Assert.True(s.sources[1].isPlaying);
		Assert.Equal(s.music.clips[0], s.sources[1].clip);
		Engine.Run(24);
		Assert.True(s.sources[0].isPlaying && s.sources[0].time < 1);
		// The visualiser leaves the lines alone while no game runs.
		Assert.Equal(1, s.lines[0].localScale.x);
	}

	[Fact]
	public void Play_swaps_menu_for_game_music_and_the_visualiser_follows()
	{
		var s = Launch();
		Engine.Run(4);
		// Play is called directly, without the play button's activeSelf check that Program makes.
		s.g_manager.Play();
		Assert.True(GameManager.game_ready);
		Engine.Run(3.5f);
		Assert.False(s.sources[0].isPlaying || s.sources[1].isPlaying);
		Assert.Equal(0, s.sources[0].volume);
		Assert.True(s.sources[2].isPlaying);
		Assert.Equal(s.music.clips[1], s.sources[2].clip);
		Assert.Equal(0.35f, s.sources[2].volume);
		Assert.True(Music_Effect.packagedData > 0);
		// packagedData is read after the last frame, so both lines must carry exactly the scale
		// from that frame's value; a value of 0.5 would give 0.5 / 50 + 0.6 = 0.61.
		Assert.Equal(Music_Effect.packagedData / 50 + 0.6f, s.lines[0].localScale.x);
		Assert.Equal(s.lines[0].localScale, s.lines[1].localScale);
		// The pool {1,1} picks clip 1 again for the other source.
		Engine.Run(24);
		Assert.True(s.sources[3].isPlaying);
		Assert.Equal(s.music.clips[1], s.sources[3].clip);
	}

	[Fact]
	public void Home_after_play_ends_the_game_and_opens_the_picker_on_the_level_played()
	{
		// lvl_arsenal=1 is the same flag that buying level 1 would save.
		var s = Launch(Prefs("lvl_arsenal=1"));
		Engine.Run(4);
		Tap(s, 2);
		s.g_manager.Play();
		Engine.Run(4);
		// The two home events are called by hand, a second apart as in Scene.Home, so the state
		// between them can be checked.
		s.home.Run();
		Assert.False(GameManager.game_ready);
		Assert.False(s.scroller.ready);
		Engine.Run(1);
		s.home.Run_2();
		Assert.True(s.scroller.ready);
		Assert.Equal("Arsenal", s.scroller.lvl_name.text);
		Engine.Run(4);
		Assert.False(s.sources[2].isPlaying || s.sources[3].isPlaying);
		Assert.True(s.sources[0].isPlaying);
		Assert.Equal(0.2f, s.sources[0].volume);
	}

	[Fact]
	public void A_tap_right_of_centre_scrolls_to_the_next_level()
	{
		var s = Launch();
		s.Touch(2, 0, 2, 0);
		// The touch's 2 frames plus 4 more make 0.094 s, which is still inside the 0.1 s click.
		Engine.Run(0.05f);
		Assert.True(s.scroller.a_source.isPlaying);
		Engine.Run(0.7f);
		Assert.Equal("Arsenal", s.scroller.lvl_name.text);
		Assert.Equal(1, GameManager.current_level);
		Assert.Equal(s.colors[1], Color_Controller.Get_Global_Color());
		Assert.Equal(s.colors[1], s.color_manager.sprites[0].color);
		// The chosen item sits at 0, with its neighbours at before_p and after_p.
		Assert.Equal(new[] { -2f, 0, 2 }, s.scroller.items.Select(i => i.position.x));
		Assert.Equal(new[] { 3f, 1, 3 }, s.scroller.items.Select(i => i.localScale.x));
	}

	[Fact]
	public void Picker_scrolls_one_level_a_time_within_its_ends()
	{
		var s = Launch();
		Tap(s, -2);
		Assert.Equal(0, GameManager.current_level);
		// This drag gets no frames of its own; the Tap after it supplies them, and the level reads
		// 1 after both.
		s.Touch(0.3f, 0, 0, 0);
		Tap(s, -2);
		Assert.Equal(1, GameManager.current_level);
		Tap(s, 2);
		Tap(s, 2);
		Assert.Equal(2, GameManager.current_level);
		Assert.Equal(new[] { 1f, 3, 1 }, s.scroller.items.Select(i => i.localScale.x));
		Tap(s, -2);
		Assert.Equal(1, GameManager.current_level);
		// A drag to the right goes back one level, from 1 to 0.
		s.Touch(0, 0, 1, 0);
		Engine.Run(0.7f);
		Assert.Equal(0, GameManager.current_level);
	}

	[Fact]
	public void Items_after_the_centre_get_x_scales_3_1_1_0()
	{
		Engine.Reset();
		PlayerPrefs.Open(null);
		var s = new Scene();
		// The two extra items go in before the first frame and without Launch, so the scroller
		// sees five items from its first frame.
		s.scroller.items.Add(Scene.Item());
		s.scroller.items.Add(Scene.Item());
		Engine.Run(1);
		Assert.Equal(new[] { 1f, 3, 1, 1, 0 }, s.scroller.items.Select(i => i.localScale.x));
	}

	[Fact]
	public void Buying_a_level_charges_once_and_lasts_across_launches()
	{
		// With 300 crystals, tapping the centre on level 1 buys it (300 − 100 = 200), and a second
		// tap charges nothing. The file keeps both the count and the purchase for the next Launch.
		var file = Prefs("crystall=300");
		var s = Launch(file);
		Tap(s, 2);
		Assert.True(s.locks[1].activeSelf);
		Assert.False(s.g_manager.play_button.activeSelf);
		Tap(s, 0);
		Assert.False(s.locks[1].activeSelf);
		Assert.True(s.g_manager.play_button.activeSelf);
		Assert.Equal(200, GameManager.all_crystall);
		Tap(s, 0);
		Assert.Equal(200, GameManager.all_crystall);

		s = Launch(file);
		Assert.Equal(200, GameManager.all_crystall);
		Tap(s, 2);
		Assert.False(s.locks[1].activeSelf);
		Assert.True(s.g_manager.play_button.activeSelf);
	}

	[Fact]
	public void Buying_needs_enough_crystals_and_never_charges_a_free_level()
	{
		var s = Launch();
		Tap(s, 0);
		Assert.Equal(0, GameManager.all_crystall);
		Assert.False(s.menu.no_money_anim.isPlaying);
		s.Touch(2, 0, 2, 0);
		Engine.Run(0.7f);
		// This is checked with no frames after the touch, while the 0.5 s clip is still running.
		s.Touch(0, 0, 0, 0);
		Assert.True(s.menu.no_money_anim.isPlaying);
		Assert.True(s.locks[1].activeSelf);
		Assert.Equal(0, GameManager.all_crystall);
		// 250 is exactly level 2's price, so buying it leaves 0 and saves lvl_geometry but not
		// lvl_arsenal.
		s.g_manager.Add_Crystall(250);
		Tap(s, 2);
		Tap(s, 0);
		Assert.Equal(0, GameManager.all_crystall);
		Assert.Equal(1, PlayerPrefs.GetInt("lvl_geometry"));
		Assert.Equal(0, PlayerPrefs.GetInt("lvl_arsenal"));
	}

	[Fact]
	public void Tutorial_shows_each_kind_of_hint_for_4_s_and_counts_it()
	{
		var s = Launch();
		State[] states = { State.big, State.small, State.right, State.left, State.jump };
		// Hint index per state: big and small share hint_big_small.
		int[] prefab = { 0, 0, 1, 2, 3 };
		for(int i = 0; i < 5; i++)
		{
			s.Spawn(states[i]);
			Assert.Equal(s.hints[prefab[i]].name + "(Clone)", Engine.objects.Last().name);
			Assert.Equal(1, PlayerPrefs.GetInt("tutor_" + states[i]));
		}
		// After 3.9 s (250 frames) all five hints remain, and 0.2 s later, at 263 frames or 4.11
		// s, they are gone.
		Engine.Run(3.9f);
		Assert.Equal(5, Hints());
		Engine.Run(0.2f);
		Assert.Equal(0, Hints());
	}

	[Fact]
	public void Tutorial_stops_at_3_a_kind_ends_when_all_reach_2_and_keeps_to_level_0()
	{
		var s = Launch(Prefs("tutor_big=1", "tutor_small=2", "tutor_left=2", "tutor_right=2", "tutor_jump=2"));
		Assert.True(s.tutorial.is_tutorial);
		// Every kind except big already stands at 2, so one big spawn brings all of them to 2 and
		// the tutorial ends at once.
		s.Spawn(State.big);
		Assert.False(s.tutorial.is_tutorial);
		s.Spawn(State.big);
		Assert.False(s.tutorial.is_tutorial);
		s.Spawn(State.big);
		// Three big spawns leave tutor_big at 3 with two hints shown.
		Assert.Equal(3, PlayerPrefs.GetInt("tutor_big"));
		Assert.Equal(2, Hints());
		Tap(s, 2);
		// After moving to level 1, a jump spawn leaves tutor_jump at 2 and adds no hint.
		s.Spawn(State.jump);
		Assert.Equal(2, PlayerPrefs.GetInt("tutor_jump"));
		Assert.Equal(2, Hints());
	}

	[Fact]
	public void Obstacle_pulses_takes_the_colour_animates_and_goes_after_5_s()
	{
		var s = Launch();
		Engine.Run(4);
		s.character.coef = 2;
		s.Spawn(State.big);
		var o = s.obstacle;
		Engine.Run(0.5f);
		float grow = Music_Effect.packagedData / 200;
		Assert.True(grow > 0);
		// Both parts are expected at their starting x scale pushed outward by packagedData / 200:
		// 1 + grow and -1 - grow.
		Assert.Equal(1 + grow, o.by_music[0].localScale.x);
		Assert.Equal(-1 - grow, o.by_music[1].localScale.x);
		// Level 0 is selected, so the global colour is colors[0].
		Assert.Equal(s.colors[0], o.sp_obs[1].color);

		o.Animate();
		var state = o.anim[o.anim.clip.name];
		Assert.True(o.anim.isPlaying);
		Assert.Equal(-1, state.speed);
		var scale = o.by_music[0].localScale;
		// The state runs backward for more than 0.9 s and forward by 1.1 s, while the parts keep
		// the scale they had when Animate began.
		Engine.Run(0.9f);
		Assert.Equal(-1, state.speed);
		Engine.Run(0.2f);
		Assert.Equal(1, state.speed);
		Assert.True(o.anim.isPlaying);
		Assert.Equal(scale, o.by_music[0].localScale);
		Assert.NotEqual(1 + Music_Effect.packagedData / 200, scale.x);
		// Counting from the spawn, the obstacle is still there at 315 frames (4.92 s) and gone at
		// 328 frames (5.13 s).
		Engine.Run(3.3f);
		Assert.Contains(o.gameObject, Engine.objects);
		Engine.Run(0.2f);
		Assert.DoesNotContain(o.gameObject, Engine.objects);
	}

	[Fact]
	public void Zone_takes_the_obstacle_shows_the_crystal_and_goes_after_5_s()
	{
		var s = Launch();
		s.Spawn(State.jump);
		// The obstacle is moved onto pick_point, which is (7, 1) in Scene's layout.
		Assert.Equal(s.zone.pick_point.position, s.obstacle.transform.position);
		Assert.True(s.zone.this_crystall.activeSelf);
		s.zone.Show_Crystall(false);
		Assert.False(s.zone.this_crystall.activeSelf);
		var parent = s.zone.transform.parent.gameObject;
		// The parent is kept at 314 frames (4.91 s) and removed at 327 frames (5.11 s). The zone
		// goes with it, because removal walks the parent's children.
		Engine.Run(4.9f);
		Assert.Contains(parent, Engine.objects);
		Engine.Run(0.2f);
		Assert.DoesNotContain(parent, Engine.objects);
		Assert.DoesNotContain(s.zone.gameObject, Engine.objects);
	}
}
