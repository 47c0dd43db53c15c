/*
 * Scrolls the vertical texture offset of the stage materials named after each MaterialNames entry.
 * Each entry has its own timer that advances by deltaTime divided by its period and wraps past 1.
 * The offset runs from 1 down to 0 over each cycle.
 */
using UnityEngine;

public class EfeStg02 : EfeStgBase
{

    /// <summary>
    /// Cycle lengths in seconds, indexed by enum value: ef01 takes 2.4 s and ef02 takes 4.0 s. The
    /// array needs one entry per enum member.
    /// </summary>
    float[] UVUpdateWaitList = { 2.4f, 4.0f };
    float[] m_UVTimers = new float[ System.Enum.GetValues( typeof(MaterialNames) ).Length ];
    enum MaterialNames
    {
        ef01,   // <===以外:差分UVループ
        ef02,   // <===モノトーン:UVループ
    }

    public override void SetStage( GameObject _stg,  int _stageNum ) {
        SetStage( _stg );
    }
    override protected void CallRemoveStage() 
    { }
    
    // マテリアルを入れ替える
    void
    SetMaterials() {
        MakeMaterialList();
    }

    void
    EfeAnimation( string _name, float _ofs )
    {
        // Unity names per-renderer material copies "<name> (Instance)", so the suffix is needed
        // for the hash match.
        string      namechk = _name + " (Instance)";  // こう指定しないと取れない場合
        int         name2int = namechk.GetHashCode();
        
        for( int i=0 ; i<m_MaterialList.Count ; i++ )
        {
            Material mt = (Material)m_MaterialList[i];
			// Only the hash codes are compared; every material whose name hashes equal gets the
			// offset.
			if( mt.name.GetHashCode() == name2int )
			{
				// UVを設定
				Vector2 anime = mt.mainTextureOffset;
				anime.y = _ofs;
				mt.mainTextureOffset = anime;
			}
        }
    }

    void
    Update() {

        switch( m_EfeStgSeq ) {
		case EfeStgSeq.Init:
            // マテリアルを入れ替える
            SetMaterials();
            m_EfeStgSeq = EfeStgSeq.Update;
			break;
        case EfeStgSeq.Update:

            // UV制御変数
            foreach( int i in System.Enum.GetValues( typeof( MaterialNames ) ) ) {
                MaterialNames val = (MaterialNames)i;
            
                m_UVTimers[i] += Time.deltaTime / UVUpdateWaitList[i];

                if( m_UVTimers[i] > 1.0f ) {
                    // Example: a timer of 0.98 plus 0.1 s / 2.4 gives 1.0217, which wraps to
                    // 0.0217, and Lerp then gives an offset of about 0.978.
                    m_UVTimers[i]--;
                }

                float ofs = Mathf.Lerp( 1.0f, 0.0f, m_UVTimers[i] );
                EfeAnimation( val.ToString(), ofs );
            }
        break;
        }
    }
}
