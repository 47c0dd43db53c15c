/*
 * Drives the model-check debug scene by clicking its OnGUI layout at screen coordinates. The test
 * picks a heroine and opens the Model page. It presses Play, Stop and AllStop before any model is
 * loaded and checks that the console shows no exception. It then loads her model, waits until the
 * actor is ready and exits to the title. The base class builds the level, and the constructor adds
 * the camera whenever that scene type loads.
 */
using UnityEngine;
using Xunit;
using static WA2Data;

/// <summary>
/// モデル確認（ZZZ_ModelCheck）：OnGUI のボタンとツールバーをマウスで押す
/// レベルの共通部分は Player（Levels）、シーンファイルにあるべきメインカメラ（回転用の親の下）はここで作る
/// </summary>
public class DbgModelCheckTests : LevelTests
{
	public DbgModelCheckTests()
	{
		Layout<DbgModelCheck>(d => d.m_MainCamera = Add<Camera>("MainCamera", new GameObject("CameraRig")).gameObject);
	}

	/// <summary>GUIの座標（画面の上から下へ y）をマウスで押して離す</summary>
	static void Click(float x, float y)
	{
		// GUI y grows downward while the tap takes y from the bottom, so y is flipped: on a
		// 960-high screen, clicking at y 150 taps at y 810.
		Parts.Tap(x, Screen.height - y, 3);
		// One frame lets the scene's OnGUI see the press and release.
		UnityHost.Step();
	}

	[Fact]
	public void TheOtherHeroinesButtonAndTheModelPageLoadHerModelAndExitReturnsToTheTitle()
	{
		Application.LoadLevel("ZZZ_ModelCheck");
		UnityHost.Step();
		var scene = (DbgModelCheck)BaseScene.SceneObject;
		RunUntil(() => scene.IsActiveTouch);

		// 640x960：左端 20、ボタンは幅 128・高さ 60、ツールバーは幅 640 を 6 つに分ける
		Click(80f, 150f);		// Kazusa
		Assert.Equal(CharacterType.Kazusa, scene.m_CharaType);
		Click(180f, 30f);		// ツールバーの Model
		// Console output is captured only around the three clicks, and the previous writer is put
		// back before the assertion runs.
		var log = new System.IO.StringWriter();
		System.IO.TextWriter console = System.Console.Out;
		System.Console.SetOut(log);
		Click(80f, 210f);		// 読み込む前の Play・Stop・AllStop は何もしない
		Click(80f, 300f);
		Click(80f, 390f);
		System.Console.SetOut(console);
		Assert.DoesNotContain("Exception", log.ToString());
		Click(80f, 120f);		// Model のページの ResLoad
		RunUntil(() => scene.MainActor() != null && scene.MainActor().IsReady);
		Assert.Equal("WA2ActressKazusa", scene.MainActor().name);

		Click(80f, 30f);		// Menu
		Click(600f, 30f);		// ツールバーの Exit
		RunUntil(() => UnityHost.LoadedLevel == "Title");
	}
}
