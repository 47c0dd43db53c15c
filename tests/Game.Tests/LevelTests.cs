/*
 * Base class for tests that load whole levels. The constructor resets the host, event manager,
 * purchase state and ResourceMan statics, then points persistent data at a fresh temp folder and
 * loads an empty save. It also hooks the level loader so the layout registered for the loaded
 * scene's type adds the objects the scene needs. Dispose removes the hooks and deletes the folder.
 * The helpers build objects and sprite roots, save started play data, and step frames until a
 * condition holds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// レベルを読み込むテストの共通部分：Unityの代役と静的な状態を戻し、一時フォルダのセーブで始める
/// レベルは Player（Levels）が作り、シーンファイルにあるべきオブジェクトは派生クラスが Layout で登録した配置で足す
/// </summary>
public abstract class LevelTests : IDisposable
{
	/// <summary>
	/// The folder name is unique per instance, and xUnit creates a new instance for each test, so
	/// no two tests share a save folder.
	/// </summary>
	protected readonly string m_SaveDir = Path.Combine(Path.GetTempPath(), "level-tests-" + Guid.NewGuid().ToString("N"));
	/// <summary>
	/// Layouts are keyed by the exact runtime type of the loaded scene, so a layout registered for
	/// a base type does not match a derived scene.
	/// </summary>
	readonly Dictionary<Type, Action<MonoBehaviour>> m_Layouts = new Dictionary<Type, Action<MonoBehaviour>>();

	protected LevelTests()
	{
		UnityHost.Reset();
		EventManager.Instance.Clear();
		GoogleIAB.TestReset();
		// The folder must exist and be set before Load, so the save is read from an empty
		// directory.
		UnityHost.PersistentDataPath = Directory.CreateDirectory(m_SaveDir).FullName;
		SaveData.Instance.Load();	// 空のフォルダから：新規データ（前のテストのメモリ上のデータや購入を残さない）
		ResetResourceMan();
		Levels.Install();
		UnityHost.LevelLoader = level => {
			MonoBehaviour scene = Levels.Load(level);
			Action<MonoBehaviour> layout;
			// A load that yields no scene, or a scene type without a registered layout, gets no
			// extra objects.
			if (scene != null && m_Layouts.TryGetValue(scene.GetType(), out layout)) {
				layout(scene);
			}
		};
	}

	/// <summary>ResourceMan の静的な状態は本来アプリ終了まで残る（OnDestroyで一覧がnullになる）ので作り直す</summary>
	public static void ResetResourceMan()
	{
		const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Static;
		// The private static fields are looked up by name, so renaming one makes GetField return
		// null and the SetValue call throw.
		typeof(ResourceMan).GetField("m_ObjList", flags).SetValue(null, new ArrayList());
		typeof(ResourceMan).GetField("m_VoiceResInfoList", flags).SetValue(null, new ArrayList());
		typeof(ResourceMan).GetField("m_MainOBBPath", flags).SetValue(null, null);
	}

	/// <summary>シーンの型 T のレベルを読み込んだら、シーンファイルにあるべきオブジェクトを layout で足す</summary>
	protected void Layout<T>(Action<T> layout) where T : MonoBehaviour
	{
		// Registering the same T again replaces the earlier layout.
		m_Layouts[typeof(T)] = scene => layout((T)scene);
	}

	public virtual void Dispose()
	{
		GoogleIAB.TestReset();
		UnityHost.PersistentDataPath = null;
		UnityHost.LevelLoader = null;
		// The delete is recursive, so the files the test saved go with the folder.
		Directory.Delete(m_SaveDir, true);
	}

	/// <summary>シーンファイルの代わり：parent の下（null なら最上位）に名前のオブジェクトを作って部品を付ける</summary>
	protected static T Add<T>(string name, GameObject parent, float x = 0f, float y = 0f) where T : Component
	{
		var go = new GameObject(name);
		if (parent != null) {
			go.transform.parent = parent.transform;
		}
		go.transform.localPosition = new Vector3(x, y, 0f);
		return go.AddComponent<T>();
	}

	/// <summary>スプライトマネージャー（マテリアル付き）とその下のルートスプライト</summary>
	protected static TouchSprite Root(string manager, GameObject parent = null, string sprite = "root")
	{
		SpriteManager01 man = Add<SpriteManager01>(manager, parent);
		man.material = new Material();
		TouchSprite root = Add<TouchSprite>(sprite, man.gameObject);
		root.parentManager = man;
		return root;
	}

	/// <summary>キャラ選択でそのヒロインを選んで始めたデータ（好感度1500）を保存しておく</summary>
	protected static PlayData Started(WA2Data.CharacterType chara)
	{
		Payload p = SaveData.Instance.GetPayload;
		// The slot is set to the heroine before saving, and the play data is fetched again after
		// Save to be returned.
		p.SaveSlot = chara;
		p.GetPlayData(chara).Initialize(chara);
		SaveData.Instance.Save();
		return p.GetPlayData(chara);
	}

	protected static void RunUntil(Func<bool> done)
	{
		// The loop stops after at most 1800 frames, and done is checked once more afterwards, so a
		// condition that is never met fails the test instead of hanging it.
		for (int i = 0; i < 1800 && !done(); i++) {
			UnityHost.Step();
		}
		Assert.True(done());
	}
}
