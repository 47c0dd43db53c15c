/*
 * Tests playback through both sound paths, finding each playing instance again by its cloned
 * prefab name. The checks read the AudioSource directly: whether it plays and loops, which clip it
 * holds and at what volume, and whether its instance is freed when it stops.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// BGM（BaseScene → BGMController → SoundManager_PC → BGMShot）と SE・ボイス（GameData → OneShot）。
/// 音は空のクリップ（1秒）、再生の有無・ループ・音量が確かめる状態
/// </summary>
public class SoundTests
{
	PartsScene m_Scene;

	public SoundTests()
	{
		m_Scene = Parts.World();
		UnityHost.Step();
	}

	static AudioSource Playing(string name)
	{
		// Instantiated prefabs carry a "(Clone)" suffix; null means no instance is left.
		GameObject go = GameObject.Find(name + "(Clone)");
		return go == null ? null : go.GetComponent<AudioSource>();
	}

	[Fact]
	public void BGMStartsLoopsStopsAndFadesOut()
	{
		// SetBGM alone does not start playback, even with true; only after PlayBGM does the
		// looping source appear, two frames later.
		m_Scene.SetBGMResource(BGMRes_Type.BGM_Title);
		m_Scene.SetBGM(BGM_Type.Title, true);
		UnityHost.Run(3);
		Assert.False(m_Scene.IsPlayBGM());

		m_Scene.PlayBGM();
		UnityHost.Run(2);
		AudioSource bgm = Playing("BGMShot");
		Assert.True(m_Scene.IsPlayBGM());
		Assert.True(bgm.isPlaying);
		Assert.True(bgm.loop);
		Assert.Equal("BGM_01A_001", bgm.clip.name);
		Assert.Equal(0.5f, bgm.volume);	// 1.0 × BGM音量100% × 既定0.5
		UnityHost.Run(90);	// クリップ（1秒）を越えても鳴り続ける
		Assert.True(bgm.isPlaying);

		m_Scene.StopBGM();
		UnityHost.Step();
		Assert.False(bgm.isPlaying);

		m_Scene.PlayBGM();
		UnityHost.Step();
		// After 15 frames of a 0.5 s fade, the volume is between 0.1 and 0.4; 20 more frames end
		// playback and free the BGMShot instance.
		m_Scene.FadeOutBGM(0.5f);
		UnityHost.Run(15);
		Assert.True(bgm.isPlaying);
		Assert.InRange(bgm.volume, 0.1f, 0.4f);
		UnityHost.Run(20);
		Assert.False(bgm.isPlaying);
		Assert.Null(Playing("BGMShot"));	// 枠も空く
		Assert.False(m_Scene.IsPlayBGM());
	}

	[Fact]
	public void OnceTypeBGMPlaysAtTheSavedVolumeAndEnds()
	{
		// A saved BGM volume of 60 gives 0.6 × 0.5 = 0.3.
		SaveData.Instance.SystemSaveData.BGMVolume = 60;
		m_Scene.SetBGMResource(BGMRes_Type.BGM_Training00);
		m_Scene.SetBGM(BGM_Type.Training00_1, true);
		m_Scene.PlayBGM();
		UnityHost.Run(3);
		AudioSource bgm = Playing("BGMShot");
		Assert.True(bgm.isPlaying);
		Assert.False(bgm.loop);
		Assert.Equal(0.3f, bgm.volume, 4);

		UnityHost.Run(70);
		Assert.False(bgm.isPlaying);
		Assert.True(m_Scene.IsPlayBGM());	// 鳴り終わり（STATUS_FINISHED）も再生済みとして扱う
	}

	[Fact]
	public void SEAndVoicePlayAtTheirSavedVolumesAndFreeTheirSlots()
	{
		// SE and voice volumes apply without the 0.5 factor: 40 gives 0.4, and 80 gives 0.8.
		SaveData.Instance.SystemSaveData.SEVolume = 40;
		SaveData.Instance.SystemSaveData.VoiceVolume = 80;

		GameData.Instance.SE_Play(1);
		AudioSource se = Playing("OneShot");
		Assert.True(se.isPlaying);
		Assert.Equal("SE_01A_001", se.clip.name);
		Assert.Equal(0.4f, se.volume, 4);
		Assert.False(GameData.Instance.SE_IsStop(1));
		UnityHost.Run(70);
		Assert.True(GameData.Instance.SE_IsStop(1));
		Assert.Null(Playing("OneShot"));

		string bundle = "MGMVC01A";
		// The voice bundle must be loaded and the range 1401..1407 registered before
		// VoicePlay(1401, 1) finds its clip.
		GameObject res = ResourceMan.Instance.ReadAssetBundle(ref bundle);
		UnityHost.Run(2);
		ResourceMan.Instance.AddVoiceResInfo(1401, 1407, 7, ResourceMan.Resource(res));
		GameData.Instance.VoicePlay(1401, 1);
		AudioSource voice = Playing("OneShot");
		Assert.True(voice.isPlaying);
		Assert.Equal("VO_01A_k1401", voice.clip.name);
		Assert.Equal(0.8f, voice.volume, 4);
		Assert.False(GameData.Instance.IsVoiceStop(1));
		UnityHost.Run(70);
		Assert.True(GameData.Instance.IsVoiceStop(1));
	}
}
