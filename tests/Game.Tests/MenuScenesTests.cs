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
public class MenuScenesTests : LevelTests
{
	public MenuScenesTests()
	{
		Layout<RankScene>(RankLayout);
		Layout<CopyrightScene>(CopyrightLayout);
		Layout<IllustScene>(IllustLayout);
	}

	/// <summary>新しいセーブにWPを入れて保存してからレベルを読み込み、フェードインが終わって触れるようになるまで進める</summary>
	static T Enter<T>(string level, int wp, int beforeWP) where T : BaseScene
	{
		Payload p = SaveData.Instance.GetPayload;
		// Initialize clears the payload first, and the save is written before the level loads.
		p.Initialize();
		p.WP = wp;
		p.BeforeWP = beforeWP;
		SaveData.Instance.Save();
		Application.LoadLevel(level);
		// The `s && s` test uses Unity's bool conversion, so a destroyed scene object does not end
		// the wait.
		RunUntil(() => BaseScene.SceneObject is T s && s && s.IsActiveTouch);
		return (T)BaseScene.SceneObject;
	}

	/// <summary>スプライトをタップして、ボタンの戻りのアニメーションやその後の仕事が済むまで進める</summary>
	static void Press(BaseScene scene, TouchSprite button)
	{
		// The tap is made at the button's world position through the scene's own target camera.
		Levels.Tap(scene.targetCamera, button.transform.position);
		// Ten frames give the button's 0.1 s animTime, set in Button, time to run.
		UnityHost.Run(10);
	}

	// ---- シーンファイルの代わり（テクスチャを受けるマネージャー付きのルートスプライトと子スプライト）

	static T Add<T>(string name, Component parent, float x, float y) where T : TouchSprite
	{
		// This overload lets layouts pass a sprite as the parent and forwards to the base class's
		// GameObject version.
		return Add<T>(name, parent.gameObject, x, y);
	}

	/// <summary>プレハブ（シーンに無いアセット。スクリプトは起きず、Instantiate で複製される）</summary>
	static GameObject Prefab(string name, Action<GameObject> build)
	{
		// The factory is registered under the same path that Resources.Load then uses, so the two
		// strings must match; registering the name again replaces the factory.
		UnityHost.Prefabs["MenuScenesTests/" + name] = () => {
			var go = new GameObject(name);
			build(go);
			return go;
		};
		return (GameObject)Resources.Load("MenuScenesTests/" + name);
	}

	static T Button<T>(string name, Component parent, float x, float y) where T : ButtonSprite
	{
		T b = Add<T>(name, parent, x, y);
		// The drawn size and the collider are both 100x60, so a tap at the button's centre hits
		// it.
		b.ChangeSize(100f, 60f);
		b.animTime = 0.1f;
		b.gameObject.layer = Levels.LayerGUI0;
		b.gameObject.AddComponent<BoxCollider>().size = new Vector3(100f, 60f, 1f);
		return b;
	}

	// ---- ランク

	static void RankLayout(RankScene rank)
	{
		rank.m_BGRootSprite = Root("BGMan");
		rank.m_WindowSprite = Root("WindowMan");
		rank.m_RootSprite = Root("MenuMan");
		// There is one proof toggle per rank from 1 to iWPRankMax, placed 56 apart going down from
		// y -168, so p_proof_03 sits at -168 - 56*2 = -280.
		for (int i = 1; i <= RankScene.iWPRankMax; i++) {
			ToggleSprite proof = Add<ToggleSprite>(string.Format("p_proof_{0:D2}", i), rank.m_RootSprite, 320f, -168f - 56f * (i - 1));
			// The child is named after its proof plus "_on", and the test looks it up under that
			// name.
			Add<AlphaAnimSprite>(proof.name + "_on", proof, 0f, 0f);
		}
		Add<TouchSprite>("crystal_icon", rank.m_RootSprite, 80f, 0f);
		Button<ButtonSprite>("Title", rank.m_RootSprite, 100f, -900f);
	}

	[Fact]
	public void RankShowsTheReachedRanksMarksTheCurrentOneAndSavesItAsShown()
	{
		// 12000 WP はランク3（5000以上・10000以上）、前回見たのは 3000（ランク1）
		RankScene rank = Enter<RankScene>("Rank", 12000, 3000);

		for (int i = 1; i <= RankScene.iWPRankMax; i++) {
			var proof = (ToggleSprite)rank.m_RootSprite.GetSprite(string.Format("p_proof_{0:D2}", i));
			// Ranks 1 to 3 are toggled on, but only rank 3, the current one, draws its "_on" mark.
			Assert.Equal(i <= 3, proof.Toggle);
			Assert.Equal(i == 3, proof.GetSprite(proof.name + "_on").IsDraw);
		}
		// -280 is the y of p_proof_03, so the icon has moved to the current rank's row.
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
		copyright.m_BGRootSprite = Root("BGMan");
		copyright.m_RootSpriteMenu = Root("MenuMan");
		Button<ButtonSprite>("btn_back", copyright.m_RootSpriteMenu, 100f, -900f);
		copyright.m_RootSpriteFrame = Root("FrameMan");
		TouchSprite line = Add<TouchSprite>("page_line", copyright.m_RootSpriteFrame, 320f, -800f);
		Add<TouchSprite>("page_num", line, -20f, 0f);
		Add<TouchSprite>("page_max", line, 20f, 0f);
		Button<ButtonSprite>("btn_page_pre", copyright.m_RootSpriteFrame, 100f, -800f);
		Button<ButtonSprite>("btn_page_next", copyright.m_RootSpriteFrame, 540f, -800f);
		copyright.m_CopyrightText = new GameObject("copyright_text").AddComponent<SpriteText>();
		// Two text assets are used with three lines per view.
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
		// page_max is checked against the same rule as page_num, 160 plus 16 per step, with the
		// step of the last of the three pages, index 2.
		Assert.Equal(160 + 16 * 2, frame.GetSprite("page_max").pixelX);	// 数字の絵（0から）

		for (int page = 0; page < pages.Length; page++) {
			if (page > 0) {
				Press(copyright, next);
			}
			Assert.Equal(pages[page], copyright.m_CopyrightText.Text);
			Assert.Equal(160 + 16 * page, frame.GetSprite("page_num").pixelX);
			// The previous arrow is hidden on the first page and the next arrow on the last.
			Assert.Equal(page > 0, pre.IsDraw);
			Assert.Equal(page < pages.Length - 1, next.IsDraw);
		}
		// Going back from the last page shows the second page again.
		Press(copyright, pre);
		Assert.Equal(pages[1], copyright.m_CopyrightText.Text);

		Press(copyright, copyright.m_RootSpriteMenu.GetSprite("btn_back"));
		RunUntil(() => UnityHost.LoadedLevel == "Title");
	}

	// ---- イラスト

	static void IllustLayout(IllustScene illust)
	{
		illust.m_RootSpriteMenu = Root("Menu");
		illust.m_RootSpriteBG = Root("BGSpriteMan");
		illust.m_RootSpriteWindow = Root("Window");
		Button<ButtonSprite>("btn_back", illust.m_RootSpriteWindow, 100f, -900f);
		// msg_text is not assigned to any field here; the test later finds it with
		// GameObject.Find.
		new GameObject("msg_text").AddComponent<SpriteText>();
		illust.m_RootSpriteFrame = Root("ThumbFrame");
		Add<TouchSprite>("page_num", Add<TouchSprite>("page_line", illust.m_RootSpriteFrame, 320f, -860f), 0f, 0f);
		illust.m_ArrowLeft = Add<ButtonZoomAnimSprite>("btn_page_pre", illust.m_RootSpriteFrame, 40f, -480f);
		illust.m_ArrowRight = Add<ButtonZoomAnimSprite>("btn_page_next", illust.m_RootSpriteFrame, 600f, -480f);
		// These managers are created at the top level with their own materials, and no field of
		// the scene is set to them.
		foreach (string man in new[] { "Thumbnail", "IllustView1", "IllustView2", "IllustView3" }) {
			Add<SpriteManager01>(man, null).material = new Material();
		}
		illust.m_SelectThumbList = ScrollList(illust, "ThumbList");
		illust.m_SelectViewList = ScrollList(illust, "ViewList");
		illust.m_ThumbnailViewItem = Prefab("ThumbnailViewItem", go => go.AddComponent<IllustThumbnailViewItem>());
		illust.m_ThumbnailData = Prefab("ThumbnailData", go => {
			IllustThumbnailData data = go.AddComponent<IllustThumbnailData>();
			data.m_QuestionSprite = Add<TouchSprite>("question", go.transform, 0f, 0f);
			data.m_IllustSprite = Add<TouchSprite>("illust", go.transform, 0f, 0f);
			// The illust sprite carries an EventThumbnailButton as its eventData, plus a GUI0
			// layer and a 128x200 collider, so Press can hit it.
			data.m_IllustSprite.eventData = data.m_IllustSprite.gameObject.AddComponent<EventThumbnailButton>();
			data.m_IllustSprite.gameObject.layer = Levels.LayerGUI0;
			data.m_IllustSprite.gameObject.AddComponent<BoxCollider>().size = new Vector3(128f, 200f, 1f);
			data.m_RequireWP = new GameObject("require_wp").AddComponent<SpriteText>();
			data.m_RequireWP.transform.parent = go.transform;
		});
		illust.m_ViewItem = Prefab("ViewItem", go => go.AddComponent<IllustViewItem>().m_ViewSprite = Add<TouchSprite>("view", go.transform, 0f, 0f));
	}

	// 1ページ＝画面1枚の横スクロールのリスト（触れる範囲はコライダー、レイヤーは既定）
	static SelectSpriteList ScrollList(IllustScene illust, string name)
	{
		var go = new GameObject(name);
		go.transform.position = new Vector3(320f, -480f, 0f);
		go.AddComponent<BoxCollider>();
		SelectSpriteList list = go.AddComponent<SelectSpriteList>();
		// The list gets the scene and its camera, so its touches use the same camera that Press
		// taps through.
		list.parentScene = illust;
		list.targetCamera = illust.targetCamera;
		list.mItemSize = new Vector3(640f, 960f, 0f);
		list.viewableArea = list.pageSize = new Vector2(640f, 960f);
		return list;
	}

	[Fact]
	public void IllustShowsTheThumbnailsTheWPUnlocksAndATapViewsOneAndMarksItLooked()
	{
		// 5000 WP で見られるのは3枚（1000・3000・5000）、4枚目は 8000 から
		IllustScene illust = Enter<IllustScene>("Illust", 5000, 0);
		SpriteText msg = GameObject.Find("msg_text").GetComponent<SpriteText>();
		RunUntil(() => msg.Text == "閲覧したいイラストを\n選択してください");	// 絵を読み終えて一覧に
		// The first item of the thumbnail list holds that page's thumbnails.
		IllustThumbnailData[] page = illust.m_SelectThumbList.mListObject[0][0].GetComponent<IllustThumbnailViewItem>().m_IllustDataList;
		for (int n = 0; n < page.Length; n++) {
			// Only the first three are drawn, which matches 5000 WP.
			Assert.Equal(n < 3, page[n].m_IllustSprite.IsDraw);
		}
		// The fourth thumbnail shows its visible requirement text in place of the picture.
		Assert.Equal("WP 8000", page[3].m_RequireWP.Text);
		Assert.False(page[3].m_RequireWP.IsHidden());
		Payload payload = CoreData.Instance.GetSaveData.GetPayload;
		// Nothing is recorded as looked at before the tap.
		Assert.Equal(0, payload.GetLookedIllustNum());

		Press(illust, page[1].m_IllustSprite);

		// 2枚目を全画面で表示し、見たことを記録
		Assert.Equal(1, illust.m_SelectViewList.Page);
		TouchSprite view = illust.m_SelectViewList.mListObject[0][1].GetComponent<IllustViewItem>().m_ViewSprite;
		Assert.True(view.IsDraw);
		// The texture name ends in _02 for index 1, so the second picture was loaded.
		Assert.Equal("2D_01A_illustration_02", view.parentManager.material.mainTexture.name);
		Assert.True(payload.IsLookedIllust(1));
		Assert.Equal(1, payload.GetLookedIllustNum());
	}
}
