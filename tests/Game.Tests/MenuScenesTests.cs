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

	static void TapButton(BaseScene scene, TouchSprite button)
	{
		Levels.Tap(scene.targetCamera, button.transform.position);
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

		TapButton(rank, rank.m_RootSprite.GetSprite("Title"));
		RunUntil(() => UnityHost.LoadedLevel == "Title");
	}
}
