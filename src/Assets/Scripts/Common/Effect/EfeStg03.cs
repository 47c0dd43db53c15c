/*
 * Slows every Animation under the stage object to a tenth of its current speed on the first
 * Update. It then does nothing on later frames.
 */
using UnityEngine;
using System.Collections;

public class EfeStg03 : EfeStgBase
{
    public override void SetStage( GameObject _stg,  int _stageNum ) {
        SetStage( _stg );
    }

    // アニメーションのスピードを一括変更
    void MultiAnimationSpeed( float _multiValue ) {
        ArrayList animes = GetAnimations( m_StageObj.transform );
        foreach( Animation anime in animes ) {
            foreach( AnimationState state in anime ) {
                // The factor multiplies the current speed, so a second call would compound: 1.0
                // becomes 0.1, then 0.01.
                state.speed *= _multiValue;
            }
        }
        animes = null;
    }
    
    override protected void CallRemoveStage() 
    { }

	void
    Update() {

        switch( m_EfeStgSeq ) {
        case EfeStgSeq.Init:
            // アニメーションのスピードを一括変更
            MultiAnimationSpeed( 0.1f );
            m_EfeStgSeq = EfeStgSeq.Update;
            break;
        
        case EfeStgSeq.Update:

        break;
        }
    }
}
