/*
 * Registers a fixed range of voice resources with ResourceMan, chooses voice numbers, and asks
 * GameData to play or check them for the current play character. InitVoice must run first. It gets
 * the resource object through m_DelegateGetVoiceResource, so that delegate has to be assigned
 * beforehand, and it keeps the handle that DestroyVoice later releases. Every play method stores
 * its chosen number in m_VoiceNum, and IsStopVoice checks that number, so it only reports on the
 * most recently played voice.
 */
using UnityEngine;
using System;

//ミニゲームのボイスを管理するクラス
public class MiniGameVoice
{   
    public BaseScene					parentScene;						//管理しているシーン
	public _delegateGetResourceObj		m_DelegateGetVoiceResource;	//メニュー用リソースを返すデリゲート
	
	private int m_VoiceResHandle;			//ボイス用リソースのハンドル
	/// <summary>
	/// Stays 0 until one of the play methods runs.
	/// </summary>
	private int m_VoiceNum;					//最後に再生するボイス番号
	private int m_ResourceVoiceMin = 1401;	//ミニゲーム開始時ボイスのサウンドリソース１（開始時の言葉に使用するサウンドリソースの最小値）
    private int m_ResourceVoiceMax = 1407;	//ミニゲーム開始時ボイスのサウンドリソース（開始時の言葉に使用するサウンドリソースの最大値）
	private int m_ResourceVoiceCount = 7;	//ミニゲーム開始時ボイスのサウンドリソース数（開始時の言葉に使用するサウンドリソースの数）

	//===========================================================
	// 
	//	初期化処理
	//		リソースクラスを取得し、ボイス用リソースを登録する
	// 
	//===========================================================
	public void InitVoice()
	{
		ResourceObj voice = m_DelegateGetVoiceResource();
		// The returned handle is kept for DestroyVoice, which treats 0 as nothing registered.
		m_VoiceResHandle = ResourceMan.Instance.AddVoiceResInfo( m_ResourceVoiceMin, m_ResourceVoiceMax, m_ResourceVoiceCount, voice );
	}

	//===========================================================
	// 
	//	破棄処理
	//		リソースの登録を解除する
	// 
	//===========================================================
	public void DestroyVoice()
	{	
        ResourceMan man = ResourceMan.Instance;

        // Removal is skipped when the handle is still 0, as happens if InitVoice never ran, or
        // when the manager instance is null.
        if (m_VoiceResHandle != 0 && man != null ) {
			man.RemoveVoiceResInfo( m_VoiceResHandle );
		}
	}
	
	//===========================================================
	// 
	//	ボイスを再生する
	//		ボイス番号m_VoiceNumのボイスをゲームデータクラスに再生してもらう
	// 
	//===========================================================
	private void VoicePlay()
	{
		// The voice is keyed by both its number and the character, which is cast to uint for the
		// GameData call.
		GameData.Instance.VoicePlay(m_VoiceNum, (uint)GameData.Instance.PlayCharacter);
	}
	
	//===========================================================
	// 
	//	ランダムなボイス再生処理
	//		ランダムなボイスを算出した後に再生する
	// 
	//===========================================================
	public int VoicePlayStartRandom()
	{
		m_VoiceNum = CreateRandomVoiceStart();
		VoicePlay();
		
		return m_VoiceNum;
	}
	
	//===========================================================
	// 
	//	ランク入力されたボイスを再生する
	//		引数１にはランク、ランクはGOOD１とパーフェクト2の二つを使用する
	// 
	//===========================================================
	public int VoicePlayRank(int rank)
	{
		// Rank is an offset from the lowest resource number. For example, rank 1 gives 1402 and
		// rank 2 gives 1403.
		m_VoiceNum = m_ResourceVoiceMin + rank;
		VoicePlay();
		
		return m_VoiceNum;
	}
	
	//===========================================================
	// 
	//	ボイスを番号指定で再生する
	// 
	//===========================================================
	public void VoicePlayStart(int no)
	{
		m_VoiceNum = no;
		VoicePlay();
	}
	
	//===========================================================
	// 
	//	ボイスを番号で決定する
	//		開始時のボイスは決まった３種類のうちからランダムに選ぶ
	// 
	//===========================================================
	public int CreateRandomVoiceStart()
	{
		// The seed is reset on every call from the current second (0–59), so two calls within the
		// same second pick the same voice.
		UnityEngine.Random.seed = DateTime.Now.Second;	// とりあえずシードを設定
		// The integer Range excludes its upper bound, so this yields 1405, 1406 or 1407, the three
		// highest numbers in the range.
		return UnityEngine.Random.Range(m_ResourceVoiceMax-2, m_ResourceVoiceMax+1);
	}
	
	//===========================================================
	// 
	//	ボイスが停止しているか判定する
	//		ゲームデータクラスに問い合わせる
	// 
	//===========================================================
	public bool IsStopVoice()
	{
		// Checks m_VoiceNum, so it asks about whichever voice was played last, or about number 0
		// if none has been played.
		return GameData.Instance.IsVoiceStop(m_VoiceNum, (uint)GameData.Instance.PlayCharacter);
	}
}
