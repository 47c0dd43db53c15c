/*
 * Two sprite list items for an illustration screen; the pickup item shows or hides its child touch
 * sprite according to its save-data flag, while every override here is empty.
 */
using UnityEngine;



public class IllustPickupItem : SpriteItemListData
{

	// ＩＬＬＵＳＴ種類(フラグ管理と一致させる)
	public GameSystemData.GameSystemFlag m_IllustType;


	public IllustPickupItem()
		: base()
	{
	}


	public override void InitObject( int _LineNo, int _Index )
	{
	}
	
	public override void	LockGuiSprite()
	{
	}
	
	public override void	UnLockGuiSprite()
	{
	}

	public void ActiveCheck()
	{
		if(CoreData.Instance.GetSaveData.SystemSaveData.IsFlag(m_IllustType) == true)
		{
			// GetComponentInChildren returns the first TouchSprite found, searching this object
			// before its children.
			TouchSprite mask = GetComponentInChildren<TouchSprite>();
			mask.DrawCtrl(true);
			m_VisibleType = enSchollItemVisibleType.VISIBLE;
		}
		else
		{
			TouchSprite mask = GetComponentInChildren<TouchSprite>();
			mask.DrawCtrl(false);
			// With the flag unset, the item is marked IGNORE rather than VISIBLE.
			m_VisibleType = enSchollItemVisibleType.IGNORE;
		}
	}
}

public class IllustPreviewItem : SpriteItemListData
{



	public IllustPreviewItem()
		: base()
	{
	}


	public override void InitObject( int _LineNo, int _Index )
	{
	}
	
	public override void	LockGuiSprite()
	{
	}
	
	public override void	UnLockGuiSprite()
	{
	}


}
