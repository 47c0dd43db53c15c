// Stands in for Unity's player: starts the first scene (IOSTop) and runs frames, printing the log and
// each level load, then what the title shows (WP, rank title). Given a title mode's name (e.g. Illust) it
// taps that button once the title is up and ends when the title hands over to that level; otherwise it
// ends after a frame budget or at Application.Quit. The save goes to a temporary folder of this run.
using System;
using System.IO;
using UnityEngine;

public static class Player
{
	const int Budget = 1200;	// 20 s of game time

	public static int Main(string[] args)
	{
		UnityHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "player-" + Guid.NewGuid().ToString("N"));
		Levels.Install();
		UnityHost.LevelLoader = level => {
			Console.WriteLine("[player] level load: " + level);
			Levels.Load(level);
		};
		try {
			new GameObject("IOSTop").AddComponent<IOSTop>();
			return Run(args.Length > 0 ? args[0] : null);
		} finally {
			Directory.Delete(UnityHost.PersistentDataPath, true);
		}
	}

	static int Run(string mode)
	{
		TitleScene title = null;
		for (int i = 0; i < Budget && (title == null || !title.IsActiveTouch) && !UnityHost.QuitRequested; i++) {
			UnityHost.Step();
			title = BaseScene.SceneObject as TitleScene;
		}
		if (title == null || !title.IsActiveTouch) {
			Console.WriteLine("[player] the title did not come up");
			return 1;
		}
		TouchSprite plate = title.m_RootSprite.GetSprite("title_0");
		Console.WriteLine("[player] title: WP " + title.m_TextWPValue.Text + ", rank title " + ((plate.pixelY - 352) / 48 + 1)
			+ " (title_0 UV " + plate.pixelX + "," + plate.pixelY + "," + plate.pixelWidth + "," + plate.pixelHeight + ")"
			+ ", new illust " + OnOff(title.m_RootSprite.GetSprite("f_new")) + ", new rank " + OnOff(title.m_RootSprite.GetSprite("f_newRank")));
		ButtonSprite button = mode == null ? null : title.m_RootSprite.GetSprite(mode) as ButtonSprite;
		if (button == null) {
			if (mode != null) {
				Console.WriteLine("[player] the title has no button '" + mode + "' (its modes: " + string.Join(", ", Levels.TitleModes) + "): nothing tapped");
			}
			UnityHost.Run(Budget);
			Console.WriteLine(UnityHost.QuitRequested ? "[player] Application.Quit" : "[player] frame budget over on level " + UnityHost.LoadedLevel);
			return 0;
		}
		Console.WriteLine("[player] tap " + mode);
		string from = UnityHost.LoadedLevel;
		Levels.Tap(title.targetCamera, button.transform.position);
		for (int i = 0; i < Budget && UnityHost.LoadedLevel == from; i++) {
			UnityHost.Step();
		}
		if (UnityHost.LoadedLevel == from) {
			Console.WriteLine("[player] the title did not hand over");
			return 1;
		}
		Console.WriteLine("[player] the title handed over to " + UnityHost.LoadedLevel);
		return 0;
	}

	static string OnOff(TouchSprite sprite)
	{
		return sprite.IsDraw ? "shown" : "hidden";
	}
}
