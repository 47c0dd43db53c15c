/*
 * Scrolls the UV of the material "ef02" in a loop. The first Update builds the material list. Each
 * frame after that, a timer advances by deltaTime over m_animeLoopTime and is passed to
 * AnimeUVScroll as the offset.
 */
using UnityEngine;

public class EfeStg04 : EfeStgBase
{

    private const string animeLoopMaterialName = "ef02";
    /// <summary>
    /// Seconds for one full scroll cycle; the timer advances by deltaTime divided by this value.
    /// </summary>
    public float        m_animeLoopTime = 50.0f;
    
    private float       m_Ef02Timer = 0;

    public override void SetStage( GameObject _stg,  int _stageNum ) {
        SetStage( _stg );
    }
    override protected void CallRemoveStage() 
    { }

	// Update is called once per frame
	void Update () {

        switch( m_EfeStgSeq ) {
		case EfeStgSeq.Init:
            // シーケンス更新
            MakeMaterialList();
            m_EfeStgSeq = EfeStgSeq.Update;
            break;
        
        case EfeStgSeq.Update:
            // UV制御
            m_Ef02Timer += Time.deltaTime / m_animeLoopTime;
            float ofs = m_Ef02Timer;
            // Example: a loop of 50 s with the timer at 0.99 and a 1 s frame gives 1.01. That
            // frame sends a clamped 1.0 and resets the timer, so the next frame starts again near
            // 0.
            if( ofs >= 1.0f ) {
                ofs = 1.0f;     // 0と1のズレはあれだが
                m_Ef02Timer = 0;
            }
            AnimeUVScroll( animeLoopMaterialName,
                            0.0f, 1.0f,
                            0.0f, 1.0f,
                            ofs );
        break;
        }
	}
}
