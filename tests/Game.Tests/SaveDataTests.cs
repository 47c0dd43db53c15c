/*
 * Checks the save file and the rules built on its data: WP, rank, favorability and item ownership.
 * Each test instance points the persistent data path at its own fresh temp directory. It then
 * starts a simulated process whose CoreData loads the save from there, or begins new data when
 * there is none. Calling StartProcess again drops every object and event listener, so only what
 * was written to disk survives; that restart is how the tests prove persistence. Purchases go
 * through StoreManager to the GoogleIAB double, which the tests expect to cancel unless TestSell
 * named the product first.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;
using static WA2Data;

/// <summary>
/// セーブデータと、その上のWP・ランク・親密度・所持の規則
/// </summary>
public class SaveDataTests : IDisposable
{
	/// <summary>
	/// A GUID in the name gives each test instance its own directory, so no test reads another
	/// test's savedata.bin; Dispose deletes it.
	/// </summary>
	private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "SaveDataTests-" + Guid.NewGuid().ToString("N"));

	public SaveDataTests()
	{
		// Set before StartProcess, since Core Data reads the save from this path as soon as it
		// starts.
		UnityHost.PersistentDataPath = m_Dir;
		// Reset before the first process, so the store double begins each test from its reset
		// state.
		GoogleIAB.TestReset();
		StartProcess();
	}

	public void Dispose()
	{
		UnityHost.Reset();
		// The recursive delete also removes the save file and anything else the run wrote there.
		Directory.Delete(m_Dir, true);
	}

	private string SaveFile
	{
		get { return Path.Combine(m_Dir, "savedata.bin"); }
	}

	/// <summary>アプリの起動（IOSTop と同じく "Core Data" を作る。Awake がセーブファイルを読む）</summary>
	private static void StartProcess()
	{
		// Reset and Clear come first so that no object or event listener from the previous
		// simulated process outlives the restart; the new CoreData must rebuild its state from the
		// file alone.
		UnityHost.Reset();
		EventManager.Instance.Clear();
		GameObject core = new GameObject("Core Data");
		core.AddComponent<CoreData>();
		UnityEngine.Object.DontDestroyOnLoad(core);
		new GameObject("GameData").AddComponent<GameData>();
	}

	private static Payload Payload
	{
		// Read through CoreData.Instance on every access, so after a StartProcess it yields the
		// freshly loaded payload, not the one from before.
		get { return CoreData.Instance.GetSaveData.GetPayload; }
	}

	/// <summary>店が商品一覧から作る商品ID</summary>
	private static string ProductID(StoreManager.ProductType _type, AcPurchaseData.InPurchaseData _item)
	{
		// MakeProductList takes an ArrayList by ref, so the single item is wrapped in one and the
		// first generated ID is taken; this is the same ID the shop would build.
		ArrayList list = new ArrayList { _item };
		return StoreManager.MakeProductList(_type, ref list)[0];
	}

	/// <summary>商品の購入（ストアへ購入要求して応答を取り出す）</summary>
	private static PurchaseQue.PurchaseEventType Purchase(StoreManager.ProductType _type, AcPurchaseData.InPurchaseData _item)
	{
		StoreManager.purchaseProduct(ProductID(_type, _item));
		// Takes the event that the request queued; each request here is expected to queue exactly
		// one.
		return StoreManager.Instance.PurchaseQuePick().EvType;
	}

	/// <summary>
	/// First launch must give new data with per-character defaults (background 8 for Setuna, 1 for
	/// Kazusa); every field is then changed, saved and compared after a restart. n, the character's
	/// enum value, shifts each value, so swapping the two pages would fail.
	/// </summary>
	[Fact]
	public void SavedGameIsReadBackByANewProcess()
	{
		// 初回起動：ファイルは無く新規データ
		Assert.False(File.Exists(SaveFile));
		Assert.Equal(0, Payload.WP);
		Assert.True(Payload.GetPlayData(CharacterType.Setuna).IsEmpty());
		Assert.Equal(8, Payload.GetPlayData(CharacterType.Setuna).BGPicture);
		Assert.Equal(1, Payload.GetPlayData(CharacterType.Kazusa).BGPicture);

		Payload.WP = 12345;
		Payload.BeforeWP = 23456;
		Payload.SetLookedIllust(0);
		Payload.SetLookedIllust(26);
		Payload.SaveSlot = CharacterType.Kazusa;
		GameData.SetEventDeliveryItems(Payload.PayloadFlags.AprilPasswordItems);
		foreach (CharacterType chara in new[] { CharacterType.Setuna, CharacterType.Kazusa }) {
			int n = (int)chara;
			PlayData pd = Payload.GetPlayData(chara);
			pd.CharaType = chara;
			pd.Costume = 2 + n;
			pd.HeadAccessory = 3 + n;
			pd.FaceAccessory = 1 - n;
			pd.PVStage = 3;	// 選び直すと前の値は残らない
			pd.PVNum = 2;
			pd.PVStage = 4 + n;
			pd.PVNum = 5 + n;
			pd.BGPicture = 10 + n;
			pd.Favorable = 2500 + n;
		}
		// before and after bracket GameSave, so the timestamp read back must have been taken
		// during the save itself.
		long before = DateTime.Now.ToBinary();
		GameData.Instance.GameSave();
		long after = DateTime.Now.ToBinary();

		StartProcess();
		Assert.Equal(12345, Payload.WP);
		Assert.Equal(23456, Payload.BeforeWP);
		Assert.Equal(2, Payload.GetLookedIllustNum());
		Assert.True(Payload.IsLookedIllust(26));
		Assert.Equal(CharacterType.Kazusa, GameData.Instance.PlayCharacter);
		Assert.True(GameData.IsEventDelivery(Payload.PayloadFlags.AprilPasswordItems));
		// A save that the game wrote and read back unchanged must not be flagged as tampered.
		Assert.False(CoreData.Instance.GetSaveData.SystemSaveData.isFalsification);
		long stamp = Payload.GetPlayData().SaveDateTime;
		Assert.InRange(DateTime.FromBinary(stamp), DateTime.FromBinary(before), DateTime.FromBinary(after));
		foreach (CharacterType chara in new[] { CharacterType.Setuna, CharacterType.Kazusa }) {
			int n = (int)chara;
			PlayData pd = Payload.GetPlayData(chara);
			Assert.Equal(chara, pd.CharaType);
			Assert.Equal(new[] { 2 + n, 3 + n, 1 - n, 4 + n, 5 + n, 10 + n, 2500 + n },
				new[] { pd.Costume, pd.HeadAccessory, pd.FaceAccessory, pd.PVStage, pd.PVNum, pd.BGPicture, pd.Favorable });
		}
	}

	/// <summary>
	/// Saves once, then for each region flips one byte in a copy of the file and restarts. A broken
	/// system flag only marks tampering, a broken payload or page goes back to new data, and a
	/// broken purchase block grants nothing.
	/// </summary>
	[Fact]
	public void AByteChangedOnDiskResetsWhatItsCheckGuards()
	{
		Payload.WP = 777;
		Payload.SaveSlot = CharacterType.Kazusa;
		Payload.GetPlayData(CharacterType.Setuna).Costume = 3;
		Payload.GetPlayData(CharacterType.Kazusa).Costume = 4;
		CoreData.Instance.GetSaveData.Save();
		byte[] saved = File.ReadAllBytes(SaveFile);

		// ファイル末尾から：ペイロード(CRC・キー・64バイト、ページごとのCRC・キー、256バイト×2)、その前に購入情報64バイト
		int pages = saved.Length - 2 * PlayData.iArraySize;
		// Offsets are counted back from the file's end. pages is where the two PlayData pages
		// start; payload steps back over the two 8-byte page checks and Payload.iArraySize; items
		// steps back 8 and then 64 more.
		int payload = pages - 2 * 8 - Payload.iArraySize;
		int items = payload - 8 - 64;
		// Each probe clones the untouched bytes, so earlier flips never pile up; XOR with 0xFF
		// changes every bit, so the byte always differs.
		Func<int, SaveData> loadChanged = (int _pos) => {
			byte[] changed = (byte[])saved.Clone();
			changed[_pos] ^= 0xFF;
			File.WriteAllBytes(SaveFile, changed);
			StartProcess();
			return CoreData.Instance.GetSaveData;
		};

		// システムデータのフラグ（識別子4、時刻8、音量など4、CRC・キー×2 の後）：改竄フラグが立つ
		SaveData sd = loadChanged(4 + 8 + 4 + 16);
		Assert.True(sd.SystemSaveData.isFalsification);
		Assert.Equal(777, Payload.WP);

		// ペイロード本体：全体が新規に戻る（改竄フラグは前回の起動から持ち越さない）
		sd = loadChanged(payload + 8);
		Assert.Equal(0, Payload.WP);
		// SaveSlot back at Setuna and both costumes at 1 show the whole payload was replaced,
		// including the pages, which were not touched.
		Assert.Equal(CharacterType.Setuna, Payload.SaveSlot);
		Assert.Equal(1, Payload.GetPlayData(CharacterType.Setuna).Costume);
		Assert.Equal(1, Payload.GetPlayData(CharacterType.Kazusa).Costume);
		Assert.False(sd.SystemSaveData.isFalsification);

		// ２人目のページ：そのページだけ新規に戻る
		loadChanged(pages + PlayData.iArraySize + 100);
		Assert.Equal(777, Payload.WP);
		Assert.Equal(3, Payload.GetPlayData(CharacterType.Setuna).Costume);
		Assert.Equal(1, Payload.GetPlayData(CharacterType.Kazusa).Costume);

		// 購入情報：反転したビットで商品が買われたことにはならない
		loadChanged(items + 8);
		Assert.False(StoreManager.Instance.IsClothesKazusa(2));
		// The flip grants neither the item nor its WP; the total stays at the payload's 777.
		Assert.Equal(777, CoreData.Instance.WP);
	}

	/// <summary>
	/// With nothing bought, CalcWP(1000) returns 1000, and the later total shows it also stored
	/// 1000 as the saved WP; a purchase then adds item.WPValue on top. Results are held to
	/// 0..999999: 999999 stays, and -3000000 becomes 0.
	/// </summary>
	[Fact]
	public void WPIsSavedPlusBoughtClampedTo999999()
	{
		AcClothes clothes = StoreManager.Instance.GetComponent<AcClothes>();
		AcPurchaseData.InPurchaseData item = (AcPurchaseData.InPurchaseData)clothes.IAP_ProductList(CharacterType.Kazusa)[0];
		Assert.Equal(1000f, GameData.Instance.CalcWP(1000));

		GoogleIAB.TestSell(ProductID(StoreManager.ProductType.ClothesKazusa, item));
		Assert.Equal(PurchaseQue.PurchaseEventType.PurchaseSuccessful, Purchase(StoreManager.ProductType.ClothesKazusa, item));
		Assert.Equal(1000 + item.WPValue, CoreData.Instance.WP);

		Assert.Equal(999999f, GameData.Instance.CalcWP(999999));
		Assert.Equal(0f, GameData.Instance.CalcWP(-3000000));
	}

	/// <summary>
	/// Each pair of rows straddles a threshold. For example, 999 gives rank 1 and no illustration,
	/// 1000 unlocks the first illustration, and 5000 moves to rank 2. Setting Payload.WP directly
	/// is enough for CoreData.Instance.WP and ViewableIllust to follow.
	/// </summary>
	[Theory]
	[InlineData(0, 1, 0)]
	[InlineData(999, 1, 0)]
	[InlineData(1000, 1, 1)]
	[InlineData(4999, 1, 2)]
	[InlineData(5000, 2, 3)]
	[InlineData(9999, 2, 4)]
	[InlineData(10000, 3, 4)]
	[InlineData(299999, 7, 26)]
	[InlineData(300000, 7, 27)]
	[InlineData(799999, 9, 27)]
	[InlineData(800000, 10, 27)]
	[InlineData(999999, 10, 27)]
	public void RankAndViewableIllustsFollowWPThresholds(int _wp, int _rank, int _illusts)
	{
		Payload.WP = _wp;
		Assert.Equal(_rank, RankScene.WPRank(CoreData.Instance.WP));
		Assert.Equal(_illusts, GameData.Instance.ViewableIllust);
	}

	/// <summary>
	/// Starting from 1500, CalcFavorable adds the offset, then stores and returns the result held
	/// to 0..4000: 1500 + 5000 = 6500 becomes 4000, and 1500 − 2000 becomes 0. Levels change at
	/// 1000, 2000 and 3000, so −501 gives 999 at level 1 and −500 gives 1000 at level 2.
	/// </summary>
	[Theory]
	[InlineData(-2000, 0, 1)]
	[InlineData(-501, 999, 1)]
	[InlineData(-500, 1000, 2)]
	[InlineData(499, 1999, 2)]
	[InlineData(500, 2000, 3)]
	[InlineData(1499, 2999, 3)]
	[InlineData(1500, 3000, 4)]
	[InlineData(5000, 4000, 4)]
	public void FavorabilityIsClampedAndLevelled(int _offset, int _favorable, int _level)
	{
		GameData.Instance.SetFavorable(1500);
		Assert.Equal(_favorable, GameData.Instance.CalcFavorable(_offset));
		Assert.Equal(_favorable, GameData.Instance.Favorable);
		Assert.Equal(_level, GameData.Instance.FavorableLevel);
	}

	[Fact]
	public void FreeEventAndPaidItemsAreOwnedByTheirOwnRule()
	{
		AcClothes clothes = StoreManager.Instance.GetComponent<AcClothes>();
		// owned lists the IDs that GetHaveItems reports for Kazusa's clothes, in its order. The
		// free uniform, ID 1, is owned from the start; a cancelled purchase and an empty restore
		// add nothing and no WP. A sold item is saved and still owned after a restart, and an
		// Event-type item is owned only once the April flag is set.
		Func<int[]> owned = () => {
			ArrayList have = GameData.GetHaveItems(StoreManager.ProductType.ClothesKazusa, CharacterType.Kazusa, StoreManager.Instance.GetComponent<AcClothes>());
			int[] ids = new int[have.Count];
			for (int i = 0; i < ids.Length; i++) ids[i] = ((AcPurchaseData.InPurchaseData)have[i]).ID;
			return ids;
		};
		AcPurchaseData.InPurchaseData paid = (AcPurchaseData.InPurchaseData)clothes.IAP_ProductList(CharacterType.Kazusa)[0];

		// 課金の代役は何も売らない：無料の制服だけ
		Assert.Equal(PurchaseQue.PurchaseEventType.PurchaseCancelled, Purchase(StoreManager.ProductType.ClothesKazusa, paid));
		StoreManager.restoreCompletedTransactions();
		Assert.Equal(PurchaseQue.PurchaseEventType.RestoreTransactionsFinished, StoreManager.Instance.PurchaseQuePick().EvType);
		Assert.Equal(new[] { 1 }, owned());
		Assert.Equal(0, StoreManager.Instance.WP);

		// ストアが売ったと答えた商品だけ持つ（セーブされ再起動後も）
		GoogleIAB.TestSell(ProductID(StoreManager.ProductType.ClothesKazusa, paid));
		Assert.Equal(PurchaseQue.PurchaseEventType.PurchaseSuccessful, Purchase(StoreManager.ProductType.ClothesKazusa, paid));
		StartProcess();
		Assert.Equal(new[] { 1, paid.ID }, owned());

		// イベントアイテムはエイプリルフールのフラグで持つ
		AcPurchaseData.InPurchaseData ev = new AcPurchaseData.InPurchaseData { ID = 9, SaleType = (int)AcPurchaseData.SaleType.Event };
		Assert.False(GameData.IsHaveItem(StoreManager.ProductType.BG2D, ev.ID, ref ev));
		GameData.SetEventDeliveryItems(Payload.PayloadFlags.AprilPasswordItems);
		Assert.True(GameData.IsHaveItem(StoreManager.ProductType.BG2D, ev.ID, ref ev));
	}
}
