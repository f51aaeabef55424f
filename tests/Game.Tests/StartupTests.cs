using System;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class StartupTests
{
	[Fact]
	public void T1_splash_waits_for_the_main_obb_then_loads_the_preloader()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-t1-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Host.Reset();
		Host.SetDataPath(dir);
		string obb = Path.Combine(dir, "obb");
		Directory.CreateDirectory(obb);
		Environment.SetEnvironmentVariable("OBB_PATH", obb);
		Host.RegisterScene("preloader", 1, () => { });
		new GameObject("splash").AddComponent<loadsplash>();
		Host.RunSeconds(2f);
		Assert.NotEqual("preloader", Application.loadedLevelName);
		File.WriteAllText(Path.Combine(obb, "main.obb"), "");
		Host.RunSeconds(1f);
		Assert.Equal("preloader", Application.loadedLevelName);
	}
}
