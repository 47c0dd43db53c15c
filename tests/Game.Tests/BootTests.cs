/*
 * The tests set platform, screen height, reachability or keys on UnityHost first, then start a
 * level or add the IOSTop script, and drive frames with Step, Run and RunUntil. Each test checks
 * the outcome through the static state the game and host leave behind: UnityHost.LoadedLevel and
 * QuitRequested, CoreData and ResourceMan singletons, the download flags, and the scene in
 * BaseScene.SceneObject. Dialogs are read once their Status is Opened and answered by tapping a
 * button's world position through the scene camera.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// 起動（IOSTop → Core Data → タイトル）、Androidの起動（AndroidTop）、どのシーンにもあるアプリ終了の流れ
/// レベルの中身は Player（Unityのプレイヤーの代役）のレイアウトを使う
/// </summary>
public class BootTests : LevelTests
{
	/// <summary>
	/// These statics keep their values from any earlier test in the same process, so each test
	/// starts with no fetch recorded and no expansion path.
	/// </summary>
	public BootTests()
	{
		ResourceMan.MainOBBFetch = false;
		GooglePlayDownloader.ExpansionFilePath = null;
		GooglePlayDownloader.FetchRequested = false;
	}

	// Unityが最初のシーンとして読み込むように
	static void StartLevel(string level)
	{
		Application.LoadLevel(level);
		// UnityHost.Step loads a pending level only after the frame's script messages, so this one
		// Step is what lays out the level before the caller looks at it.
		UnityHost.Step();
	}

	static TitleScene TitleUp()
	{
		// The `&& t` goes through UnityEngine.Object's bool conversion, so a scene object already
		// destroyed by a level change does not count.
		RunUntil(() => BaseScene.SceneObject is TitleScene t && t && t.IsActiveTouch);
		return (TitleScene)BaseScene.SceneObject;
	}

	static Dialog OpenedDialog(BaseScene scene)
	{
		// The dialog is taken before waiting, then frames run until its Status reaches Opened, so
		// its text and buttons are ready to read and tap.
		Dialog dialog = scene.DlgMan.GetDialogObject().GetComponent<Dialog>();
		RunUntil(() => dialog.Status == DialogState.Opened);
		return dialog;
	}

	/// <summary>
	/// Rows: the editor with a 960-high screen boots to "Title" with the default build; an iPhone
	/// with a 1136-high screen boots to "Title5" with the iPhone5 build type.
	/// </summary>
	[Theory]
	[InlineData(RuntimePlatform.WindowsEditor, 960, "Title", BaseScene.SceneBuildType.Default)]
	[InlineData(RuntimePlatform.IPhonePlayer, 1136, "Title5", BaseScene.SceneBuildType.iPhone5)]
	public void IOSTopMakesCoreDataAndAsksForTheTitle(RuntimePlatform platform, int height, string level, BaseScene.SceneBuildType build)
	{
		UnityHost.Platform = platform;
		UnityHost.ScreenHeight = height;
		new GameObject("IOSTop").AddComponent<IOSTop>();

		// One frame is enough: the asserts expect IOSTop's first frame to have picked and loaded
		// the level.
		UnityHost.Step();

		Assert.Equal(level, UnityHost.LoadedLevel);
		Assert.Equal(build, CoreData.BuildType);
		// The level load removed the IOSTop root, while Core Data carries both the CoreData and
		// ResourceMan singletons.
		Assert.Null(GameObject.Find("IOSTop"));
		GameObject core = GameObject.Find("Core Data");
		Assert.Same(CoreData.Instance, core.GetComponent<CoreData>());
		Assert.Same(ResourceMan.Instance, core.GetComponent<ResourceMan>());
		Assert.Equal(1, ResourceMan.VersionExtension);		// ResInfo/AssetBundleVersion の値
		TitleUp();	// iPhone 5 の形は 01B のバンドルで
	}

	[Fact]
	public void TheBootReachesTheTitleWithTheSavedWPAndItsRank()
	{
		// WP 12000 is saved and the in-memory value then zeroed, so the title can only show 12000
		// if it read it back from the save.
		SaveData.Instance.GetPayload.WP = 12000;
		SaveData.Instance.Save();
		SaveData.Instance.GetPayload.WP = 0;
		new GameObject("IOSTop").AddComponent<IOSTop>();

		TitleScene title = TitleUp();

		Assert.Equal("Title", UnityHost.LoadedLevel);
		Assert.Equal("12000", title.m_TextWPValue.Text);
		// ランク3（5000以上、10000以上）の称号の行
		Assert.Equal(352 + 48 * 2, title.m_RootSprite.GetSprite("title_0").pixelY);
	}

	/// <summary>
	/// true: the expansion file exists before AndroidTop starts; false: it is written only after
	/// 240 frames, 4 seconds at 60 frames a second.
	/// </summary>
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void AndroidTopGoesToTheTitleOnceTheExpansionFileIsThere(bool atStart)
	{
		UnityHost.Platform = RuntimePlatform.Android;
		// The file is written empty; only its existence is checked.
		string obb = Path.Combine(m_SaveDir, "main.1.game.obb");
		if (atStart) {
			File.WriteAllBytes(obb, new byte[0]);
		}
		StartLevel("AndroidTop");

		if (!atStart) {
			// 拡張ファイルが無くネットワークがあれば取得を頼み、5秒ごとに確かめて待つ
			UnityHost.Run(240);
			// After those 4 seconds the fetch has been requested and AndroidTop is still the
			// level; the file written next is picked up by a later check.
			Assert.True(GooglePlayDownloader.FetchRequested);
			Assert.Equal("AndroidTop", UnityHost.LoadedLevel);
			File.WriteAllBytes(obb, new byte[0]);
		}
		RunUntil(() => UnityHost.LoadedLevel == "Title");

		// The constructor set MainOBBFetch to false, so true here was set during this run.
		Assert.True(ResourceMan.MainOBBFetch);
	}

	[Fact]
	public void AndroidTopOfflineWithoutTheExpansionFileSaysSoAndQuits()
	{
		UnityHost.Platform = RuntimePlatform.Android;
		// Offline with no expansion file: the dialog has no No button and its Yes leads to
		// ExitAndroid and a quit, with no fetch requested.
		UnityHost.InternetReachability = NetworkReachability.NotReachable;
		StartLevel("AndroidTop");
		var top = (AndroidTop)BaseScene.SceneObject;

		Dialog dialog = OpenedDialog(top);
		Assert.Equal("ネットワークからリソースを\n取得できません。\n終了します。", dialog.Text);
		Assert.False(dialog.m_noButton.IsDraw);
		Levels.Tap(top.targetCamera, dialog.m_yesButtonCenter.transform.position);

		RunUntil(() => UnityHost.LoadedLevel == "ExitAndroid");
		// Once QuitRequested is set, UnityHost.Run also stops stepping early.
		RunUntil(() => UnityHost.QuitRequested);
		Assert.False(GooglePlayDownloader.FetchRequested);
	}

	[Fact]
	public void TheQuitKeyAsksFirstNoGoesBackYesQuitsASecondLater()
	{
		StartLevel("Title");
		TitleScene title = TitleUp();

		// answer 0 taps No and expects the title back, unchanged and taking touches; answer 1 taps
		// the left Yes button.
		for (int answer = 0; answer < 2; answer++) {
			// Escape is held for exactly one Step, then released, so it is down for a single
			// frame.
			UnityHost.SetKey(KeyCode.Escape, true);
			UnityHost.Step();
			UnityHost.SetKey(KeyCode.Escape, false);
			Dialog dialog = OpenedDialog(title);
			Assert.Equal(BaseScene.MSGApplicationExit, dialog.Text);
			// While the dialog is open the title stops taking touches.
			Assert.False(title.IsActiveTouch);
			Levels.Tap(title.targetCamera, (answer == 0 ? dialog.m_noButton : dialog.m_yesButtonLeft).transform.position);
			if (answer == 0) {
				RunUntil(() => title.IsActiveTouch);
				Assert.Equal(DialogState.Closed, dialog.Status);
				Assert.Equal("Title", UnityHost.LoadedLevel);
			}
		}

		RunUntil(() => UnityHost.LoadedLevel == "ExitAndroid");
		// At 60 frames a second, 0.95 to 1.05 seconds allows about three frames either side of the
		// 60 frames expected before the quit request.
		float loaded = Time.time;
		Assert.False(UnityHost.QuitRequested);
		RunUntil(() => UnityHost.QuitRequested);
		Assert.InRange(Time.time - loaded, 0.95f, 1.05f);
	}
}
