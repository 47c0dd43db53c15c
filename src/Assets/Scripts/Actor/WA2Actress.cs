/*
 * Builds and animates a heroine model. The static Initalize creates the GameObject, stores the
 * part numbers, accessory ids and motion numbers, and starts reading one model bundle and one
 * motion bundle. SelfUpdate calls Build every frame until both bundles report OK. Build spawns
 * body, head and hair under the actor, adds the listed clips to each part's Animation and spawns
 * the accessories. After that, each frame applies favour-level changes, advances eye blinking and
 * lip flapping as UV element numbers, picks a gaze side from the camera, and moves accessories and
 * the shadow to their bones. ResourcePurge destroys the accessories and the shadow and releases
 * both bundles.
 */
using UnityEngine;

/// <summary>
/// 女優（ヒロインの3Dモデル）
/// 体・頭・髪をアセットバンドルから読み込み、モーションパックのクリップを付けて動かす。
/// 表情は目と口のUV要素番号（目パチ・口パク）で持つ。
/// </summary>
public class WA2Actress : Actor
{
	/// <summary>
	/// モーション番号（クリップ名「000」の番号）
	/// </summary>
	public enum MotionType
	{
		/// <summary>
		/// Values are the motion numbers that FavorableMotionSet passes to MotionCrossFade; the
		/// Neutral four are chosen by favour level.
		/// </summary>
		NeutralL1		= 1,
		NeutralL2,
		NeutralH1,
		NeutralH2,
		DanceWait		= 11,
		DanceRhythm,
		DanceFinish,
		DanceFinishLp,
	}

	/// <summary>
	/// 表情（目と口のUV要素の組）
	/// </summary>
	public enum FacialExpressionType
	{
		None			= 0,
		Smile,				// 笑顔
		FaintSmile,			// 薄笑い
		Impassivity,		// 無表情
		Dissatisfaction,	// 不満
		Sleep,				// 眠そう
		Sadness,			// 悲しみ
		Anger,				// 怒り
		Surprise,			// 驚き
		Shyness,			// 照れ
		Trouble,			// 困り
	}

	/// <summary>
	/// 視線の向き
	/// </summary>
	public enum FacialVectorType
	{
		Front			= 0,
		Left,
		Right,
	}

	/// <summary>
	/// 読み込むモーション番号（[キャラ][パック: Communication, MiniGame, Debug, PV01～05共通]）
	/// </summary>
	private static readonly byte[][] s_MotionPacks = new byte[][] {
		new byte[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 15 },
		new byte[] { 11, 12, 13, 14 },
		new byte[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15 },
		new byte[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19 },
	};
	/// <summary>
	/// Indexed [character][pack]. Both characters share the same pack table, so the byte lists are
	/// identical for either character.
	/// </summary>
	public static readonly byte[][][] MotionLists = new byte[][][] { s_MotionPacks, s_MotionPacks };

	/// <summary>
	/// 頭アクセサリに合う髪型（[キャラ][頭アクセサリ]）
	/// </summary>
	private static readonly int[][] s_HairFromHead = new int[][] {
		new int[] { 1, 1, 2, 1, 3, 4, 1 },	// せつな: なし, 黒リボン, ヘアバンド, リボン, メイド, 雪, 花
		new int[] { 1, 2, 2, 1 },			// かずさ: なし, 帽子, ステージ帽, カチューシャ
	};

	/// <summary>
	/// 好感度レベル（1～4）ごとの表情とモーション
	/// </summary>
	private static readonly FacialExpressionType[] s_FavorableFacial = {
		FacialExpressionType.Dissatisfaction, FacialExpressionType.Impassivity,
		FacialExpressionType.FaintSmile, FacialExpressionType.Smile };
	/// <summary>
	/// Indexed by favour level minus one, in step with s_FavorableFacial: level 1 gives NeutralL1
	/// and level 4 gives NeutralH2.
	/// </summary>
	private static readonly MotionType[] s_FavorableMotion = {
		MotionType.NeutralL1, MotionType.NeutralL2, MotionType.NeutralH1, MotionType.NeutralH2 };

	private const float		c_TalkInterval		= 0.1f;		// 口パクの切り替え間隔（秒）
	private const float		c_MotionFade		= 0.3f;		// 好感度モーションのクロスフェード（秒）
	/// <summary>
	/// Compared with the dot product of the actor's right axis and the unit direction from head to
	/// camera, so it acts as a cosine, not a distance.
	/// </summary>
	private const float		c_LookSide			= 0.2f;		// 視線を左右に向けるカメラの横ずれ

	/// <summary>
	/// アクセサリ（ボーンに追従させる別オブジェクト。無ければnull）
	/// </summary>
	public GameObject[]		m_Options			= null;

	/// <summary>
	/// 現在の目・口のUV要素番号
	/// </summary>
	public int				m_EyeIndex			= 0;
	/// <summary>
	/// Toggled between m_MouthBase and m_MouthBase + 1 while Talk is on.
	/// </summary>
	public int				m_MouthIndex		= 0;

	/// <summary>
	/// Indexed by BodyObjectType; each number becomes the two-digit suffix of the part's prefab
	/// name in Build.
	/// </summary>
	private int[]			m_Parts				= new int[3];	// 体・頭・髪の番号
	/// <summary>
	/// Accessory ids: the hundreds give the AccessoryTypes value and the remainder the two-digit
	/// number. A face accessory stored as 103 builds from type 1 and number 03.
	/// </summary>
	private int[]			m_Accessories;
	/// <summary>
	/// Motion numbers to load; each becomes one clip and one m_MotionList entry, capped at
	/// iMotionMax.
	/// </summary>
	private byte[]			m_Motions;
	private GameObject		m_ModelRes;
	private GameObject		m_MotionRes;
	private GameObject		m_Shadow;
	/// <summary>
	/// Stays false until Build finds both bundles loaded; while it is false, SelfUpdate only
	/// retries Build.
	/// </summary>
	private bool			m_IsReady			= false;

	private FacialExpressionType	m_Expression		= FacialExpressionType.None;
	private FacialExpressionType	m_ExpressionMouth	= FacialExpressionType.None;
	private FacialVectorType		m_FacialVector		= FacialVectorType.Front;
	/// <summary>
	/// The head's FacialData entry for m_Expression. It is null if the head or its FacialData is
	/// missing, and EyeIndex then falls back to the expression number.
	/// </summary>
	private FacialDataItem	m_FacialItem;
	/// <summary>
	/// Set by SetEyeIndex to stop blinking; the Expression setter clears it.
	/// </summary>
	private bool			m_EyeFixed;
	/// <summary>
	/// Step position in m_FacialItem.m_Seq; m_EyeTime holds the time spent on that step.
	/// </summary>
	private int				m_EyeSeq;
	private float			m_EyeTime;
	private int				m_MouthBase;		// 閉じた口（次の要素が開いた口）
	private bool			m_Talk;
	private float			m_MouthTime;
	private bool			m_FavorableFacial;
	private bool			m_FavorableMotion;
	/// <summary>
	/// Level last applied by FavorableFacialSet or FavorableMotionSet; UpdateFavorable re-applies
	/// only when GameData's level differs from it.
	/// </summary>
	private int				m_FavorableLevel;

	/// <summary>
	/// 読み込みと組み立てが終わったか
	/// </summary>
	public bool IsReady
	{
		get { return m_IsReady; }
	}

	/// <summary>
	/// 口パク（閉じた口とその次の要素を交互に）
	/// </summary>
	public bool Talk
	{
		get { return m_Talk; }
		set {
			// Returning on no change keeps a repeated Talk = true from restarting the flap. Any
			// real change closes the mouth and restarts the 0.1 s timer.
			if (m_Talk == value) return;
			m_Talk = value;
			m_MouthTime = 0f;
			m_MouthIndex = m_MouthBase;
		}
	}

	/// <summary>
	/// 表情（目と口）
	/// </summary>
	public FacialExpressionType Expression
	{
		get { return m_Expression; }
		set {
			m_Expression = value;
			// Before Build has spawned the head this finds nothing, but Build looks the item up
			// again once the parts exist.
			m_FacialItem = FindFacial(value);
			m_EyeFixed = false;
			m_EyeSeq = 0;
			m_EyeTime = 0f;
			// The eye sequence restarts from step 0, so the first eye element is the sequence's
			// first UV element, or the expression number when there is no sequence.
			m_EyeIndex = EyeIndex();
			// Setting the whole expression also resets the mouth, replacing any earlier
			// SetMouthIndex value.
			ExpressionMouth = value;
		}
	}

	/// <summary>
	/// 口だけの表情（口のUV要素は表情ごとに閉じ・開きの2つ）
	/// </summary>
	public FacialExpressionType ExpressionMouth
	{
		get { return m_ExpressionMouth; }
		set {
			m_ExpressionMouth = value;
			// Each expression owns two mouth elements: closed at value × 2 and open right after
			// it. Sadness (6) gives closed 12 and open 13.
			SetMouthIndex((int)value * 2);
		}
	}

	/// <summary>
	/// 視線の向き（TargetCameraがあればカメラの方向から決まる）
	/// </summary>
	public FacialVectorType FacialVector
	{
		get { return m_FacialVector; }
		// While TargetCamera is set, UpdateFacial overwrites this value every frame.
		set { m_FacialVector = value; }
	}

	/// <summary>
	/// 女優を作る（読み込みは非同期。IsReadyで完了を待つ）
	/// </summary>
	public static GameObject Initalize(WA2Data.CharacterType _chara, WA2Data.MotionPackType _pack, int _head, int _hair, int _body,
		ref int[] _accessories, ref byte[] _motions, Transform _parent)
	{
		// Same as the positioned overload, with the actor placed at the parent's origin.
		return Initalize(Vector3.zero, _chara, _pack, _head, _hair, _body, ref _accessories, ref _motions, _parent);
	}

	/// <summary>
	/// 女優を作る（位置は親からのローカル位置）。
	/// モデルはアセットバンドル Mdl{S|K}_01A の Body/Head/Hair{nn}、Ac{Head|Face|PV}{nn}、
	/// モーションは Mot{S|K}{パック}_01A のクリップ「000」～
	/// </summary>
	public static GameObject Initalize(Vector3 _pos, WA2Data.CharacterType _chara, WA2Data.MotionPackType _pack, int _head, int _hair, int _body,
		ref int[] _accessories, ref byte[] _motions, Transform _parent)
	{
		GameObject gobj = new GameObject(string.Format("WA2Actress{0}", _chara));
		// The parent is assigned before localPosition, so the position is taken relative to
		// _parent.
		gobj.transform.parent = _parent;
		gobj.transform.localPosition = _pos;
		WA2Actress actress = gobj.AddComponent<WA2Actress>();
		actress.m_Parts[(int)BodyObjectType.Body] = _body;
		actress.m_Parts[(int)BodyObjectType.Head] = _head;
		actress.m_Parts[(int)BodyObjectType.Hair] = _hair;
		// The arrays are copied, so later edits by the caller do not reach the actress. A null
		// array becomes an empty one so Build can loop without checks. The ref parameters are
		// never reassigned.
		actress.m_Accessories = _accessories != null ? (int[])_accessories.Clone() : new int[0];
		actress.m_Motions = _motions != null ? (byte[])_motions.Clone() : new byte[0];

		// Bundle names use the first letter of the character enum name plus ResourceMan's version
		// name, and the motion bundle also carries the pack name. Reading only starts here; Build
		// waits for the results.
		string initial = _chara.ToString().Substring(0, 1);
		string model = string.Format("Mdl{0}_{1}", initial, ResourceMan.VersionName());
		string motion = string.Format("Mot{0}{1}_{2}", initial, _pack, ResourceMan.VersionName());
		actress.m_ModelRes = ResourceMan.Instance.ReadAssetBundle(ref model);
		actress.m_MotionRes = ResourceMan.Instance.ReadAssetBundle(ref motion);
		return gobj;
	}

	/// <summary>
	/// 今のプレイデータのアクセサリ番号（顔は+100。無ければnull）
	/// </summary>
	public static int[] AccessoriesArray()
	{
		PlayData pd = CoreData.Instance.GetSaveData.GetPayload.GetPlayData();
		// The face accessory is stored as its number plus 100, so Build's id / 100 picks a
		// different accessory type. For example, face 2 and head 5 give { 102, 5 }. With neither
		// set the result is null, which Initalize turns into an empty list.
		if (pd.FaceAccessory != 0 && pd.HeadAccessory != 0) {
			return new int[] { pd.FaceAccessory + 100, pd.HeadAccessory };
		}
		if (pd.FaceAccessory != 0) {
			return new int[] { pd.FaceAccessory + 100 };
		}
		if (pd.HeadAccessory != 0) {
			return new int[] { pd.HeadAccessory };
		}
		return null;
	}

	/// <summary>
	/// 頭アクセサリに合わせた髪型番号（プレイ中のキャラ）
	/// </summary>
	public static int HairNumFromHeadAccessory(int _head)
	{
		// The row of s_HairFromHead comes from the playing character, not from an actress. Any
		// head number outside the row, including a negative one, gives hair 1. For row 0, head 2
		// returns 2.
		int[] table = s_HairFromHead[(int)GameData.Instance.PlayCharacter];
		return (_head >= 0 && _head < table.Length) ? table[_head] : 1;
	}

	/// <summary>
	/// PV用のモーション番号
	/// </summary>
	public static byte[] GetPVMotionList(WA2Data.CharacterType _chara)
	{
		// Returns the table's own array, not a copy, so writing to it changes MotionLists.
		return MotionLists[(int)_chara][(int)WA2Data.MotionPackType.PV01];
	}

	/// <summary>
	/// 影を付ける（足元に置き、腰に追従）
	/// </summary>
	public void SetShadowObject(ref GameObject _shadow)
	{
		// A copy of the given object is made; the caller keeps its original, and ResourcePurge
		// destroys only the copy.
		m_Shadow = Object.Instantiate(_shadow) as GameObject;
		m_Shadow.transform.parent = transform;
		m_Shadow.transform.localPosition = Vector3.zero;
		m_Shadow.transform.localRotation = Quaternion.identity;
	}

	/// <summary>
	/// 目のUV要素を固定する（目パチしない）
	/// </summary>
	public void SetEyeIndex(int _idx)
	{
		// The eye stays fixed until the Expression setter runs again.
		m_EyeFixed = true;
		m_EyeIndex = _idx;
	}

	/// <summary>
	/// 口のUV要素（閉じた口）を決める
	/// </summary>
	public void SetMouthIndex(int _idx)
	{
		// Sets the closed mouth. Talk alternates it with _idx + 1, so the open mouth must be the
		// next UV element.
		m_MouthBase = _idx;
		m_MouthIndex = _idx;
		m_MouthTime = 0f;
	}

	/// <summary>
	/// 好感度に合わせた表情にする（trueの間は好感度の変化に追従）
	/// </summary>
	public void FavorableFacialSet(bool _set)
	{
		m_FavorableFacial = _set;
		if (_set) {
			m_FavorableLevel = GameData.Instance.FavorableLevel;
			// GameData's level must be 1 to 4, because it is used as level - 1; level 2 gives
			// Impassivity.
			Expression = s_FavorableFacial[m_FavorableLevel - 1];
		}
	}

	/// <summary>
	/// 好感度に合わせた待機モーションにする（trueの間は好感度の変化に追従）
	/// </summary>
	public void FavorableMotionSet(bool _set)
	{
		m_FavorableMotion = _set;
		if (_set) {
			m_FavorableLevel = GameData.Instance.FavorableLevel;
			// Cross-fades over c_MotionFade (0.3 s) into the Neutral motion for the level.
			MotionCrossFade((int)s_FavorableMotion[m_FavorableLevel - 1], c_MotionFade);
		}
	}

	//--------------------------------------------------------------------
	// 組み立て

	/// <summary>
	/// バンドルの中身を複製する（モデルが無ければ空のオブジェクト）
	/// </summary>
	private GameObject Spawn(string _name)
	{
		// When the bundle has no object by that name, an empty GameObject stands in, so parts and
		// accessories always exist even without a model.
		GameObject prefab = ResourceMan.Resource(m_ModelRes).GetGameObject(ref _name);
		GameObject gobj = prefab != null ? Object.Instantiate(prefab) as GameObject : new GameObject(_name);
		gobj.name = _name;
		return gobj;
	}

	/// <summary>
	/// 読めたら組み立てる：体・頭・髪にAnimationとモーションを付け、アクセサリを出す
	/// </summary>
	private void Build()
	{
		// Bundles load over several frames, so SelfUpdate keeps calling this until both results
		// are OK.
		if (ResourceMan.Resource(m_ModelRes).Result != ResourceObj.ResultType.OK
			|| ResourceMan.Resource(m_MotionRes).Result != ResourceObj.ResultType.OK) return;

		for (int i = 0; i < (int)BodyObjectType.Max; i++) {
			// The name is the BodyObjectType name plus the part number in two digits; Hair with
			// number 3 gives "Hair03".
			GameObject part = Spawn(string.Format("{0}{1:D2}", (BodyObjectType)i, m_Parts[i]));
			part.transform.parent = transform;
			part.transform.localPosition = Vector3.zero;
			part.transform.localRotation = Quaternion.identity;
			m_BodyObjects[i] = part;
			// Each part gets its own Animation, and playAutomatically is off so nothing plays
			// until a motion is chosen.
			m_Animations[i] = part.animation != null ? part.animation : part.AddComponent<Animation>();
			m_Animations[i].playAutomatically = false;
		}
		// Runs again now that the head exists, so an Expression set before loading finished gets
		// its blink data.
		m_FacialItem = FindFacial(m_Expression);

		ClearMotionList();
		ResourceObj mot = ResourceMan.Resource(m_MotionRes);
		// At most iMotionMax motions are loaded; any beyond that are ignored.
		for (int i = 0; i < m_Motions.Length && i < iMotionMax; i++) {
			string clipName = GetClipName(m_Motions[i]);
			AnimationClip clip = mot.GetAnimationClip(ref clipName);
			if (clip == null) {
				// An empty clip keeps the name registered, so a later play of that number finds a
				// clip.
				clip = new AnimationClip();		// 無いクリップは空
				clip.name = clipName;
			}
			m_MotionList[i] = (sbyte)m_Motions[i];
			for (int j = 0; j < (int)BodyObjectType.Max; j++) {
				// The same clip goes on body, head and hair so all three animate in step.
				AddAnimationClip(clip, ref m_Animations[j], clipName);
			}
		}
		// The bone list is built after all parts are spawned, so GetBone can find bones in any of
		// them.
		MakeBonelist();

		if (m_Accessories.Length > 0) {
			m_Options = new GameObject[m_Accessories.Length];
			for (int i = 0; i < m_Accessories.Length; i++) {
				int id = m_Accessories[i];
				GameObject ac = Spawn(string.Format("Ac{0}{1:D2}", (AccessoryTypes)(id / 100), id % 100));
				if (ac.GetComponent<WA2Accessory>() == null) {
					// Accessories without their own WA2Accessory follow the ATAMA bone.
					ac.AddComponent<WA2Accessory>().Bone = BoneTypes.ATAMA;
				}
				m_Options[i] = ac;
			}
			// Positions the accessories right away so they are not left at the origin for the
			// first frame.
			FollowOptions();
		}
		// Set only after parts, clips and accessories exist.
		m_IsReady = true;
	}

	//--------------------------------------------------------------------
	// 毎フレーム

	protected override void SelfUpdate()
	{
		if (!m_IsReady) {
			// Returning here means the facial and follow updates never run on unbuilt parts.
			Build();
			return;
		}
		UpdateFavorable();
		UpdateFacial();
		FollowOptions();
		if (m_Shadow != null) {
			Transform koshi = GetBone(BoneTypes.KOSHI);
			if (koshi != null) {
				// The shadow follows the hip horizontally but keeps the actor's height, which
				// holds it on the floor.
				m_Shadow.transform.position = new Vector3(koshi.position.x, transform.position.y, koshi.position.z);
			}
		}
	}

	private void UpdateFavorable()
	{
		// Nothing happens unless a following mode is on and the level has changed. Both modes
		// share m_FavorableLevel, so one level change re-applies both.
		if ((!m_FavorableFacial && !m_FavorableMotion) || m_FavorableLevel == GameData.Instance.FavorableLevel) return;
		if (m_FavorableFacial) FavorableFacialSet(true);
		if (m_FavorableMotion) FavorableMotionSet(true);
	}

	/// <summary>
	/// 目パチ（FacialDataのシーケンス）・口パク・視線
	/// </summary>
	private void UpdateFacial()
	{
		if (!m_EyeFixed && m_FacialItem != null && m_FacialItem.m_Seq != null && m_FacialItem.m_Seq.Length > 0) {
			m_EyeTime += Time.deltaTime;
			// Advances through steps whose time has fully elapsed, carrying the leftover time and
			// wrapping to 0. With steps of 2.0 and 0.1 s and 2.05 s accumulated, it subtracts 2.0,
			// moves to step 1 and stops with 0.05 left. A step with time 0 or less is never left.
			while (m_FacialItem.m_Seq[m_EyeSeq].m_PutTime > 0f && m_EyeTime >= m_FacialItem.m_Seq[m_EyeSeq].m_PutTime) {
				m_EyeTime -= m_FacialItem.m_Seq[m_EyeSeq].m_PutTime;
				m_EyeSeq = (m_EyeSeq + 1) % m_FacialItem.m_Seq.Length;
			}
			m_EyeIndex = EyeIndex();
		}
		if (m_Talk) {
			m_MouthTime += Time.deltaTime;
			if (m_MouthTime >= c_TalkInterval) {
				m_MouthTime -= c_TalkInterval;
				// Leftover time is carried, so the flap keeps a steady 0.1 s rhythm at any frame
				// rate; base 12 alternates 12, 13, 12.
				m_MouthIndex = (m_MouthIndex == m_MouthBase) ? m_MouthBase + 1 : m_MouthBase;
			}
		}
		if (TargetCamera != null) {
			Transform head = GetBone(BoneTypes.ATAMA);
			// Falls back to the actor's root when no ATAMA bone exists.
			if (head == null) head = transform;
			float side = Vector3.Dot(transform.right, (TargetCamera.transform.position - head.position).normalized);
			// A cosine above 0.2 gives Right, below -0.2 gives Left, and anything else gives
			// Front.
			m_FacialVector = side > c_LookSide ? FacialVectorType.Right : (side < -c_LookSide ? FacialVectorType.Left : FacialVectorType.Front);
		}
	}

	/// <summary>
	/// 頭のFacialDataから表情の項目を探す
	/// </summary>
	private FacialDataItem FindFacial(FacialExpressionType _type)
	{
		GameObject head = m_BodyObjects[(int)BodyObjectType.Head];
		FacialData data = head != null ? head.GetComponent<FacialData>() : null;
		if (data == null || data.m_Facial == null) return null;
		foreach (FacialDataItem item in data.m_Facial) {
			// The first item whose m_ID equals the expression number wins.
			if (item.m_ID == (int)_type) return item;
		}
		return null;
	}

	/// <summary>
	/// 目のUV要素（シーケンスが無ければ表情番号）
	/// </summary>
	private int EyeIndex()
	{
		if (m_FacialItem != null && m_FacialItem.m_Seq != null && m_FacialItem.m_Seq.Length > 0) {
			return m_FacialItem.m_Seq[m_EyeSeq].m_UVElementNum;
		}
		// Without a blink sequence, the expression number itself is the eye UV element.
		return (int)m_Expression;
	}

	/// <summary>
	/// アクセサリを付けたボーンに合わせる（ボーンが無ければ本体に）
	/// </summary>
	private void FollowOptions()
	{
		if (m_Options == null) return;
		foreach (GameObject ac in m_Options) {
			// Each accessory needs a WA2Accessory; Build adds one to any prefab that lacks it.
			Transform bone = GetBone(ac.GetComponent<WA2Accessory>().Bone);
			if (bone == null) bone = transform;
			// Only position and rotation are copied. Accessories are not parented to the actor, so
			// they must be moved every frame.
			ac.transform.position = bone.position;
			ac.transform.rotation = bone.rotation;
		}
	}

	/// <summary>
	/// 破棄時（Actor.OnDestroyから）：アクセサリ・影・アセットバンドルを解放
	/// </summary>
	protected override void ResourcePurge()
	{
		if (m_Options != null) {
			// Accessories are not children of the actor, so they have to be destroyed here.
			foreach (GameObject ac in m_Options) Destroy(ac);
			m_Options = null;
		}
		if (m_Shadow != null) {
			Destroy(m_Shadow);
			m_Shadow = null;
		}
		// Skips releasing the bundles when ResourceMan no longer exists.
		if (ResourceMan.Instance != null) {
			ResourceMan.Instance.DestroyAssetBundle(m_ModelRes);
			ResourceMan.Instance.DestroyAssetBundle(m_MotionRes);
		}
	}
}
