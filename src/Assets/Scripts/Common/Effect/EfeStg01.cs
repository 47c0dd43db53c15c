/*
 * Builds the first stage's background effect. SetStage loads the prefab "Stage/Stg{n}" and reads
 * the material-name list from its EfeStgAnimeBase. It then creates one child object per name,
 * loading each from "Stage/{n:D2}/{name}". On the first Update, Update builds the material list;
 * after that, each frame it copies each child's EfeStgAnimeObject colour into the tint of the
 * matching material. CallRemoveStage destroys the children.
 */
using UnityEngine;

public class EfeStg01 : EfeStgBase {

    private GameObject[] m_EfeStgAnimeObjects = null;

    public override void SetStage( GameObject _stg, int _stageNum ) {
        SetStage( _stg );
        
        // 固有汎用背景エフェクトプレハブ名を作る
        string StgAnimeObjResourceName = string.Format
            ( "Stage/Stg{0}", _stageNum );
        // プレハブを読み込む
        GameObject obj = Resources.Load( StgAnimeObjResourceName ) as GameObject;
        
        // このプレハブからMaterial名を持っているか参照
        var StgAnimeObj = obj.GetComponent<EfeStgAnimeBase>();
        // One slot per material name; the array must be filled by SetStage before Update reaches
        // its Update state, which indexes it every frame.
        m_EfeStgAnimeObjects = new GameObject[ StgAnimeObj.m_MaterialNames.Length ];

        for( int i=0 ; i< StgAnimeObj.m_MaterialNames.Length ; i++ ) {

            // Only this path pads the number: stage 5 with the name "ef01" loads "Stage/05/ef01",
            // while the parent prefab was "Stage/Stg5".
            string StgAnimeMaterialBlockResourceName = string.Format
                ( "Stage/{0:D2}/{1}", _stageNum, StgAnimeObj.m_MaterialNames[i] );
            GameObject prefab = Resources.Load( StgAnimeMaterialBlockResourceName ) as GameObject;

            m_EfeStgAnimeObjects[i] = Instantiate( prefab ) as GameObject;
            // Parenting under this object keeps the clones grouped with the effect.
            m_EfeStgAnimeObjects[i].transform.parent = transform;

            prefab = null;
        }

        StgAnimeObj = null;
        obj = null;
    }
    
    override protected void CallRemoveStage() 
    {
        // The null check makes removal before SetStage, or a second removal, do nothing.
        if( m_EfeStgAnimeObjects != null )
        {
            for( int i=0 ; i<m_EfeStgAnimeObjects.Length ; i++ )
			{
                Destroy( m_EfeStgAnimeObjects[i] );
                m_EfeStgAnimeObjects[i] = null;
            }
            m_EfeStgAnimeObjects = null;
        }
    }

    // マテリアルを入れ替える
    void SetMaterials() {
        MakeMaterialList();
    }

    // Update is called once per frame
    void Update() {

        switch( m_EfeStgSeq ) {
        case EfeStgSeq.Init:
            // マテリアルを入れ替える
            SetMaterials();
            m_EfeStgSeq = EfeStgSeq.Update;
            break;
        case EfeStgSeq.Update:
            // 効果変わるマテリアル群を効果更新
            for( int i=0 ; i<m_EfeStgAnimeObjects.Length ; i++) {
                var Obj = m_EfeStgAnimeObjects[i].GetComponent<EfeStgAnimeObject>();
                // マテリアル名
                string	materialName = Obj.name.Substring( 0, 4 );
                // マテリアル更新
                SetTintColor( materialName, Obj.m_Color );
            }
            break;
        }
    }
}
