/*
 * Collects shared game constants: character ids, per-character model hair, costume and accessory
 * enums, motion pack and debug motion enums, stage and background picture ids, and the WP cap and
 * initial picture ids.
 */
using UnityEngine;
public class WA2Data {
	public enum CharacterType {
		/// <summary>
		/// None is -1, so the real characters number from 0.
		/// </summary>
		None	= -1,
		Setuna	= 0,
		Kazusa,
		Haruki
	}
	
	public enum ModelSetunaHairType {
		/// <summary>
		/// Hair and costume enums start at 1, while accessory enums start at 0 with None.
		/// </summary>
		Hair1	= 1,
		Hair2,
		Hair3,
		Hair4,
	}
	
	public enum ModelSetunaCostumeType {
		School	= 1,
		Casual,
		Masque,
		Pajama,
		Swimsuit,
		Stage,
		Maid,
		Yuki
	}
	
	public enum ModelSetunaAcHeadType {
		None	= 0,
		BkRibon,
		HairBands,
		Ribon,
		Maid,
		Yuki,
		Flower
	}

	public enum ModelSetunaAcFaceType {
		None	= 0,
		Glasses,
	}
	
	public enum ModelKazusaHairType {
		Hair1	= 1,
		Hair2,
	}
	
	public enum ModelKazusaCostumeType {
		School	= 1,
		Casual,
		Masque,
		YShirt,
		Swimsuit,
		Stage,
		Maid,
		Rina,
	}
	
	public enum ModelKazusaAcHeadType {
		None	= 0,
		Hat,
		StgHat,
		Katyusha,
	}
	
	public enum ModelKazusaAcFaceType {
		None	= 0,
		Glasses,
	}

	public enum MotionPackType {
		Communication	= 0,
		MiniGame,
		Debug,
		PV01,
		PV02,
		PV03,
		PV04,
		PV05,
	}
	
	public enum DBGMotionSetunaType {
		Motion			= 0,
		/// <summary>
		/// Both debug motion enums list the same members in the same order, so equal names share
		/// values; for example, Happiness is 5 in each.
		/// </summary>
		NeutralL1,
		NeutralL2,
		NeutralH1,
		NeutralH2,
		Happiness,
		Sad,
		Anger,
		Surprised,
		Yes,
		No,
		DanceWait,
		DanceRhythm,
		DanceFin,
		DanceFinLoop,
		NeutralWait,
	}
	
	public enum DBGMotionKazusaType {
		Motion			= 0,
		NeutralL1,
		NeutralL2,
		NeutralH1,
		NeutralH2,
		Happiness,
		Sad,
		Anger,
		Surprised,
		Yes,
		No,
		DanceWait,
		DanceRhythm,
		DanceFin,
		DanceFinLoop,
		NeutralWait,
	}
	
	public enum StageType {
		None	= 0,
		SchoolFestival,
		LiveStage,
		RoofTop,
		ConcertHall,
		Beach
	};

	public enum DBGBGPictureType {
		ID1			= 1,
		ID2,
		ID3,
		ID4,
		/// <summary>
		/// Numbering jumps here, so no member has the value 5, 6 or 7. ID9 to ID11 follow as 9 to
		/// 11.
		/// </summary>
		ID8			= 8,
		ID9,
		ID10,
		ID11
	}
	
	//-- WP最大値
	public const int iMaxWP = 999999;
	//-- お布団初期状態画像
	public const int InitialPictureSetuna = 8;
	public const int InitialPictureKazusa = 1;
}
