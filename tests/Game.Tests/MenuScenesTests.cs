using System;
using System.Collections;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// タイトルから入るメニューのシーン（ランク・著作権表示・イラスト）の仕事
/// レベルの共通部分は Player（Levels）、シーンファイルにあるべきオブジェクトはここで最小限に作る
/// </summary>
public class MenuScenesTests : IDisposable
{
	readonly string m_SaveDir = Path.Combine(Path.GetTempPath(), "menu-tests-" + Guid.NewGuid().ToString("N"));

	public MenuScenesTests()
	{
		UnityHost.Reset();
		EventManager.Instance.Clear();
		GoogleIAB.TestReset();
		UnityHost.PersistentDataPath = Directory.CreateDirectory(m_SaveDir).FullName;
		const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Static;
		typeof(ResourceMan).GetField("m_ObjList", flags).SetValue(null, new ArrayList());
		typeof(ResourceMan).GetField("m_VoiceResInfoList", flags).SetValue(null, new ArrayList());
		Levels.Install();
		UnityHost.LevelLoader = level => {
			MonoBehaviour scene = Levels.Load(level);
			if (scene is RankScene rank) {
				RankLayout(rank);
			} else if (scene is CopyrightScene copyright) {
				CopyrightLayout(copyright);
			}
		};
	}

	public void Dispose()
	{
		UnityHost.PersistentDataPath = null;
		UnityHost.LevelLoader = null;
		Directory.Delete(m_SaveDir, true);
	}

	static void RunUntil(Func<bool> done)
	{
		for (int i = 0; i < 1200 && !done(); i++) {
			UnityHost.Step();
		}
		Assert.True(done());
	}

	/// <summary>セーブしてからレベルを読み込み、フェードインが終わって触れるようになるまで進める</summary>
	static T Enter<T>(string level, int wp, int beforeWP) where T : BaseScene
	{
		Payload p = SaveData.Instance.GetPayload;
		p.WP = wp;
		p.BeforeWP = beforeWP;
		SaveData.Instance.Save();
		Application.LoadLevel(level);
		RunUntil(() => BaseScene.SceneObject is T s && s && s.IsActiveTouch);
		return (T)BaseScene.SceneObject;
	}

	/// <summary>ボタンを押して、戻りのアニメーションが終わりボタンの仕事が済むまで進める</summary>
	static void Press(BaseScene scene, TouchSprite button)
	{
		Levels.Tap(scene.targetCamera, button.transform.position);
		UnityHost.Run(10);
	}

	// ---- シーンファイルの代わり（テクスチャを受けるマネージャー付きのルートスプライトと子スプライト）

	static TouchSprite RootSprite(string manager)
	{
		var man = new GameObject(manager);
		TouchSprite root = Add<TouchSprite>("root", man.transform, 0f, 0f);
		root.parentManager = man.AddComponent<SpriteManager01>();
		root.parentManager.material = new Material();
		return root;
	}

	static T Add<T>(string name, Component parent, float x, float y) where T : TouchSprite
	{
		var go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, 0f);
		return go.AddComponent<T>();
	}

	static ButtonSprite Button(string name, Component parent, float x, float y)
	{
		ButtonSprite b = Add<ButtonSprite>(name, parent, x, y);
		b.ChangeSize(100f, 60f);
		b.animTime = 0.1f;
		b.gameObject.layer = Levels.LayerGUI0;
		b.gameObject.AddComponent<BoxCollider>().size = new Vector3(100f, 60f, 1f);
		return b;
	}

	// ---- ランク

	static void RankLayout(RankScene rank)
	{
		rank.m_BGRootSprite = RootSprite("BGMan");
		rank.m_WindowSprite = RootSprite("WindowMan");
		rank.m_RootSprite = RootSprite("MenuMan");
		for (int i = 1; i <= RankScene.iWPRankMax; i++) {
			ToggleSprite proof = Add<ToggleSprite>(string.Format("p_proof_{0:D2}", i), rank.m_RootSprite, 320f, -168f - 56f * (i - 1));
			proof.m_OnUV = new Rect(0f, 48f * i, 300f, 48f);
			Add<AlphaAnimSprite>(proof.name + "_on", proof, 0f, 0f);
		}
		Add<TouchSprite>("crystal_icon", rank.m_RootSprite, 80f, 0f);
		Button("Title", rank.m_RootSprite, 100f, -900f);
	}

	[Fact]
	public void RankShowsTheReachedRanksMarksTheCurrentOneAndSavesItAsShown()
	{
		// 12000 WP はランク3（5000以上・10000以上）、前回見たのは 3000（ランク1）
		RankScene rank = Enter<RankScene>("Rank", 12000, 3000);

		for (int i = 1; i <= RankScene.iWPRankMax; i++) {
			var proof = (ToggleSprite)rank.m_RootSprite.GetSprite(string.Format("p_proof_{0:D2}", i));
			Assert.Equal(i <= 3, proof.Toggle);
			Assert.Equal(i == 3, proof.GetSprite(proof.name + "_on").IsDraw);
		}
		Assert.Equal(-280f, rank.m_RootSprite.GetSprite("crystal_icon").transform.position.y);
		// 見たランクは保存され、タイトルの「新ランク」は消える
		SaveData.Instance.GetPayload.BeforeWP = 0;
		SaveData.Instance.Load();
		Assert.Equal(12000, SaveData.Instance.GetPayload.BeforeWP);

		Press(rank, rank.m_RootSprite.GetSprite("Title"));
		RunUntil(() => UnityHost.LoadedLevel == "Title");
	}

	// ---- 著作権表示

	static readonly string[] CopyrightTexts = { "copyright_01", "copyright_02" };

	static void CopyrightLayout(CopyrightScene copyright)
	{
		copyright.m_BGRootSprite = RootSprite("BGMan");
		copyright.m_RootSpriteMenu = RootSprite("MenuMan");
		Button("btn_back", copyright.m_RootSpriteMenu, 100f, -900f);
		copyright.m_RootSpriteFrame = RootSprite("FrameMan");
		TouchSprite line = Add<TouchSprite>("page_line", copyright.m_RootSpriteFrame, 320f, -800f);
		Add<TouchSprite>("page_num", line, -20f, 0f);
		Add<TouchSprite>("page_max", line, 20f, 0f);
		Button("btn_page_pre", copyright.m_RootSpriteFrame, 100f, -800f);
		Button("btn_page_next", copyright.m_RootSpriteFrame, 540f, -800f);
		copyright.m_CopyrightText = new GameObject("copyright_text").AddComponent<SpriteText>();
		copyright.m_copyrightAssetName = CopyrightTexts;
		copyright.m_ViewLength = 3;
	}

	[Fact]
	public void CopyrightPagesThroughItsTextsAndGoesBackToTheTitle()
	{
		// 1ページ3行：5行の文書は2ページ、2行の文書は1ページ
		string[] first = File.ReadAllText(Path.Combine(UnityHost.AssetsPath, "Resources/Copyright", CopyrightTexts[0] + ".txt")).Split('\n');
		string[] pages = {
			string.Join("\n", first, 0, 3), string.Join("\n", first, 3, 2),
			File.ReadAllText(Path.Combine(UnityHost.AssetsPath, "Resources/Copyright", CopyrightTexts[1] + ".txt")),
		};
		CopyrightScene copyright = Enter<CopyrightScene>("Copyright", 0, 0);
		TouchSprite frame = copyright.m_RootSpriteFrame, pre = frame.GetSprite("btn_page_pre"), next = frame.GetSprite("btn_page_next");
		Assert.Equal(160 + 16 * 2, frame.GetSprite("page_max").pixelX);	// 数字の絵（0から）

		for (int page = 0; page < pages.Length; page++) {
			if (page > 0) {
				Press(copyright, next);
			}
			Assert.Equal(pages[page], copyright.m_CopyrightText.Text);
			Assert.Equal(160 + 16 * page, frame.GetSprite("page_num").pixelX);
			Assert.Equal(page > 0, pre.IsDraw);
			Assert.Equal(page < pages.Length - 1, next.IsDraw);
		}
		Press(copyright, pre);
		Assert.Equal(pages[1], copyright.m_CopyrightText.Text);

		Press(copyright, copyright.m_RootSpriteMenu.GetSprite("btn_back"));
		RunUntil(() => UnityHost.LoadedLevel == "Title");
	}
}
