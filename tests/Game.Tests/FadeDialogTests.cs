/*
 * Tests fades and dialogs on a minimal parts world scene. Its m_Log, m_Dialogs and m_Buttons lists
 * record fade ends, dialog answers and button presses. Frames advance 1/30 s each, so the Run
 * counts are timings: 30 frames is one second. Dialog tests answer by tapping fixed screen points.
 * They check that a dialog blocks touches to sprites beneath it, that queued dialogs open one
 * after another, and that a wait dialog closes only by its handle. They also check that a None
 * dialog closes on its own.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class FadeDialogTests
{
	PartsScene m_Scene;

	public FadeDialogTests()
	{
		m_Scene = Parts.World();
		// Three frames are run before any test body so the scene and dialog are ready.
		UnityHost.Run(3);	// シーンの Start、ダイアログの初期化
	}

	// ---- フェード（1フレームに 1/30 秒分進む） ----

	[Fact]
	public void SceneChangeFadeOutEndReachesTheSceneAfterItsTime()
	{
		m_Scene.ChangeScene(1.0f, SceneType.Illust);
		Assert.False(m_Scene.IsActiveTouch);
		// A 1.0 s fade out takes 30 frames, so nothing is logged after 25 frames, and the end has
		// arrived by frame 35.
		UnityHost.Run(25);
		Assert.Empty(m_Scene.m_Log);

		UnityHost.Run(10);
		Assert.Equal(new[] { "FadeOut Illust" }, m_Scene.m_Log);
		Assert.Equal(1f, Fade.Instance.guiTexture.color.a);
		Assert.True(Fade.Instance.m_drawObjects);	// ロゴ（NowLoading）付き

		Fade.Instance.FadeOutNoLogo(0.5f);
		Assert.False(Fade.Instance.m_drawObjects);
		// The 0.5 s fade takes 15 frames, so 20 frames are enough for the second log entry.
		UnityHost.Run(20);
		Assert.Equal(2, m_Scene.m_Log.Count);
	}

	[Fact]
	public void ZeroTimeFadeInHoldsTheScreenUntilATimedFadeInEnds()
	{
		// After 60 frames, about 2 s, no FadeIn end has arrived and alpha is still 1, so a
		// zero-time fade in never finishes by itself.
		Fade.Instance.FadeIn(0);
		UnityHost.Run(60);
		Assert.Empty(m_Scene.m_Log);
		Assert.Equal(1f, Fade.Instance.guiTexture.color.a);

		Fade.Instance.FadeIn(0.5f);
		UnityHost.Run(20);
		Assert.Equal(new[] { "FadeIn" }, m_Scene.m_Log);
		Assert.False(Fade.Instance.enabled);
	}

	// ---- ダイアログ（シーンの (320, 480) に出る。はい左 (220, 420)、はい中央 (320, 420)、いいえ (420, 420)） ----

	Dialog Dlg { get { return m_Scene.DlgMan.GetDialogObject().GetComponent<Dialog>(); } }

	[Fact]
	public void YesNoDialogAnsweredNoThenYesReachesCallDialogDelegate()
	{
		TouchSprite under = Parts.Root("under");
		under.transform.position = Parts.World(320f, 480f, 10f);
		// A collider covering the whole 640x960 screen lies beneath the dialog, and any tap that
		// reached it would add "under" to m_Buttons.
		under.gameObject.AddComponent<BoxCollider>().size = new Vector3(640f, 960f, 1f);
		under.SetStart();

		m_Scene.DlgMan.Open(DialogType.YesNo, BaseScene.MSGApplicationExit);
		UnityHost.Run(20);
		Assert.Equal(DialogState.Opened, Dlg.Status);
		Assert.Equal(BaseScene.MSGApplicationExit, Dlg.Text);
		Assert.True(Dlg.m_yesButtonLeft.IsDraw && Dlg.m_noButton.IsDraw);
		Assert.False(Dlg.m_yesButtonCenter.IsDraw);

		// This tap lands outside the dialog and must not reach the sprite beneath while the dialog
		// is open.
		Parts.Tap(100f, 100f);	// 開いている間は GUI1 だけ
		Parts.Tap(420f, 420f);
		UnityHost.Run(20);
		Assert.Equal(new[] { DialogEndType.No }, m_Scene.m_Dialogs);
		Assert.DoesNotContain("under", m_Scene.m_Buttons);
		Assert.False(m_Scene.IsActiveTouchDialog);

		m_Scene.DlgMan.Open(DialogType.YesNo, BaseScene.MSGApplicationExit);
		UnityHost.Run(20);
		Parts.Tap(220f, 420f);
		UnityHost.Run(20);
		Assert.Equal(new[] { DialogEndType.No, DialogEndType.Yes }, m_Scene.m_Dialogs);

		// Once the dialog has closed, the same tap reaches the sprite beneath again.
		Parts.Tap(100f, 100f);
		Assert.Equal("under", m_Scene.m_Buttons[m_Scene.m_Buttons.Count - 1]);
	}

	[Fact]
	public void QueuedDialogsOpenInTurn()
	{
		m_Scene.DlgMan.Open(DialogType.Yes, "first");
		m_Scene.DlgMan.Open(DialogType.Yes, "second\nline");
		UnityHost.Run(20);
		Assert.Equal("first", Dlg.Text);
		Assert.Equal(26f + 13f, Dlg.m_textSprite.transform.localPosition.y);	// 1行の高さの半分ずつ上に
		Assert.True(Dlg.m_yesButtonCenter.IsDraw);
		Assert.False(Dlg.m_noButton.IsDraw);

		Parts.Tap(320f, 420f);
		// Forty frames cover closing the first dialog and opening the queued second one.
		UnityHost.Run(40);
		Assert.Equal(new[] { DialogEndType.Yes }, m_Scene.m_Dialogs);
		Assert.Equal("second\nline", Dlg.Text);
		Assert.Equal(26f + 26f, Dlg.m_textSprite.transform.localPosition.y);	// 位置は出すメッセージの行数から
		Assert.Equal(DialogState.Opened, Dlg.Status);

		Parts.Tap(320f, 420f);
		UnityHost.Run(20);
		Assert.Equal(new[] { DialogEndType.Yes, DialogEndType.Yes }, m_Scene.m_Dialogs);
	}

	[Fact]
	public void WaitDialogStaysUntilClosedByHandleAndTimedDialogClosesItself()
	{
		List<DialogEndType> own = new List<DialogEndType>();
		// Open returns a handle for this dialog, and the delegate passed here receives its result
		// instead of the scene.
		int handle = m_Scene.DlgMan.Open(DialogType.Wait, "connecting", t => own.Add(t));
		UnityHost.Run(300);
		Assert.Equal(DialogState.Opened, Dlg.Status);
		Assert.StartsWith("connecting\n", Dlg.Text);	// 点のアニメ

		Assert.True(m_Scene.DlgMan.Close(handle));
		UnityHost.Run(20);
		// Closing by handle reports NotEnd to the dialog's own delegate.
		Assert.Equal(new[] { DialogEndType.NotEnd }, own);
		Assert.Empty(m_Scene.m_Dialogs);	// 自前のデリゲートがあればシーンには来ない

		m_Scene.DlgMan.Open(DialogType.None, "saved");
		UnityHost.Run(60);
		Assert.Equal(DialogState.Opened, Dlg.Status);
		Assert.Empty(m_Scene.m_Dialogs);
		// At 1/30 s per frame the dialog is still open after 60 frames, and its None answer has
		// arrived 120 frames later.
		UnityHost.Run(120);	// m_TypeNoneDispTime = 2秒
		Assert.Equal(new[] { DialogEndType.None }, m_Scene.m_Dialogs);

		m_Scene.DlgMan.Open(DialogType.Yes, "next");	// 自分で閉じた後もキューは進む
		UnityHost.Run(20);
		Assert.Equal(DialogState.Opened, Dlg.Status);
		Assert.Equal("next", Dlg.Text);
	}
}
