using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartupTests
{
	[Fact]
	public void T1_splash_waits_for_the_main_obb_then_loads_the_preloader()
	{
		World.Fresh();
		string obb = Environment.GetEnvironmentVariable("OBB_PATH");
		Directory.CreateDirectory(obb);
		Scene.Splash();
		Host.RunSeconds(2f);
		Assert.Equal("", Application.loadedLevelName);
		// The splash polls for main.obb under OBB_PATH and loads nothing until it appears. An
		// empty file is enough here, so only the file's presence is waited for.
		File.WriteAllText(Path.Combine(obb, "main.obb"), "");
		Host.RunSeconds(1f);
		Assert.Equal("preloader", Application.loadedLevelName);
	}

	[Fact]
	public void T6_first_start_plays_the_intro_then_later_starts_go_to_the_loader()
	{
		World.Fresh();
		Host.LoadSceneNow("preloader");
		Scene.PressStart();
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "testa", 5f));
		// With Fresh(true) the first run's data is kept, so the intro counts as seen and Start
		// goes to the loader instead of "testa".
		World.Fresh(true);
		Host.LoadSceneNow("preloader");
		Scene.PressStart();
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "loader", 5f));
	}

	[Fact]
	public void T7_two_taps_skip_the_intro_movie_and_the_letter()
	{
		World.Fresh();
		Scene.Music().beginPlay();
		Host.LoadSceneNow("testa");
		Host.RunSeconds(3f);
		Host.Tap(new Vector2(500, 400));
		Host.RunSeconds(7f);
		Assert.Equal("testa", Application.loadedLevelName);
		// The first tap ended the movie but the scene stays "testa" for seven more seconds, so
		// this second tap is the one that skips the letter.
		Host.Tap(new Vector2(500, 400));
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "loader", 6f));
	}

	[Fact]
	public void T8_loader_starts_a_new_game_in_the_scene_that_GameState_names()
	{
		World.NewGame();
		Assert.Equal("Due_Canti_01", Application.loadedLevelName);
		Assert.Equal(0, UDEA.GameKeys.Valuei("noinput"));
		Assert.Null(UDEA.GameKeys.GetFirstNodeOfType("CML Header"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void S1_entering_a_scene_shows_its_objects_from_the_keys_marks_it_visited_and_saves()
	{
		World.NewGame();
		// Value 0 on a key named after an object hides that object on entry. "visibile" has no key
		// and stays shown.
		UDEA.GameKeys.Seti("nascosto", 0, "value");
		ente hidden = null, shown = null;
		World.Enter("Stanza_Test", plane =>
		{
			hidden = World.Ente(plane, "nascosto", dt.tp.ITEMTAKE, -0.2f, 0);
			shown = World.Ente(plane, "visibile", dt.tp.ITEMTAKE, 0.2f, 0);
		});
		Assert.False(hidden.gameObject.activeSelf);
		Assert.True(shown.gameObject.activeSelf);
		Assert.Equal(1, UDEA.GameKeys.Valuei("Stanza_Test", "visitata"));
		Assert.Contains("Stanza_Test", File.ReadAllText(World.Save("_gamestate.txt")));
	}

	[Fact]
	public void S28_a_saved_game_resumes_with_its_scene_and_inventory()
	{
		World.NewGame();
		UDEA.GameKeys.Set("chiave_oro", "item", "type");
		UDEA.GameKeys.Seti("chiave_oro", 1, "value");
		UDEA.GameKeys.Seti("chiave_oro", 2, "zord");
		UDEA.GameKeys.Seti("inventory", 1, "value");
		World.Enter("Cortile_Test", plane => { });
		Scene.Register("Cortile_Test");
		// This relaunches on the same saves: the game resumes in the last registered scene, and
		// the saved zord 2 comes back as the slot's ZOrder.
		World.NewGame(keepData: true);
		Assert.Equal("Cortile_Test", Application.loadedLevelName);
		slot oro = gC.gControl.invScrl.GetComponentsInChildren<slot>().Single(s => s.id == "chiave_oro");
		Assert.Equal(2, oro.me.ZOrder);
		Assert.Equal(1, UDEA.GameKeys.Valuei("inventory"));
	}
}
