/*
 * Shows and hides a sprite through the "Open" and "Close" clips of its Animation component,
 * watching the public m_MyAlpha. OpenAnime turns drawing on and starts a watch; CloseAnime starts
 * the other watch. While a watch is active, SelfUpdate copies m_MyAlpha to the sprite's alpha. It
 * hides the sprite once the value reaches 0, and pins it at 1 when opening completes.
 */
using UnityEngine;

public class AlphaSprite : TouchSprite {
	protected enum MyStatus{
		None,//何もしない
		CloseWatch,//透明にしていって、０になったら透明化しきる（非表示）
		OpenWatch,//１にしていって、１になったら切り替えを終了する
	}

	public float m_MyAlpha = 0.0f;
	private float m_NowAlpha = -1;
	protected  MyStatus m_Status ;
	
	private string m_ClipName;

	/// <summary>
	/// Indices 0 and 1 are the values OpenAnime and CloseAnime pass to PlayAnimation.
	/// </summary>
	protected static string[] m_ClipNames = 
							{
			"Open",
			"Close",

		};


	public AlphaSprite ()
	{
	}
	public override void SelfUpdate()
	{
		if(IsInitialized == true)
		{
			//オープン、クローズアクション以外はアルファ値委譲
			if (m_Status != MyStatus.None)
			{
				m_NowAlpha = m_MyAlpha;
			}

			switch(m_Status)
			{
				case MyStatus.CloseWatch:
					//閉じきったら

					if(m_NowAlpha <= 0f)
					{
						DrawCtrl(false);
						m_Status = MyStatus.None;
					}
					break;
				case MyStatus.OpenWatch:
					//開ききったら

					if(m_NowAlpha >= 1.0f)
					{
						m_MyAlpha = 1.0f;
						m_NowAlpha = m_MyAlpha;
						SetAlpha(m_NowAlpha);
						m_Status = MyStatus.None;
					}
					break;
				default:
					break;
			}


			if (m_Status != MyStatus.None)
			{
				SetAlpha(m_NowAlpha);
			}
		}
		base.SelfUpdate();
	}

	public void PlayAnimation(int _num)
	{
		//アニメーションの読込は済ませているはずなのでエラー処理は省く
		GetComponent<Animation>().Play(m_ClipNames[_num]);
	}

	public void StopAnimation(int _num)
		{
			// A negative index stops every clip on the Animation component.
			if(_num < 0)
			{
				GetComponent<Animation>().Stop();
			}
			else
			{
				GetComponent<Animation>().Stop(m_ClipNames[_num]);
			}
		}

	public void OpenAnime()
	{
		m_Status = MyStatus.OpenWatch;
		DrawCtrl(true);
		PlayAnimation(0);
	}

	
	public void CloseAnime()
	{
		m_Status=    MyStatus.CloseWatch;

		PlayAnimation(1);
	}
}
