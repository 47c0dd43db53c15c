/*
 * Positions and scales a curtain object so it sits just outside one edge of a base screen
 * rectangle as a band gap_size thick. World y is the negated screen row, so the bottom edge lies
 * at minus the height.
 */
using UnityEngine;


/// <summary>
/// ドロップしてくるカーテンのコンポーネントです
/// </summary>
public class DropCurtain : MonoBehaviour
{
	/// <summary>
	/// ドロップしてくる種類
	/// </summary>
	public enum DropCurtainType
	{
		Up,	/// < 上からドロップしてきます
		Down, /// < 下からドロップしてきます
		Left, /// < 左からドロップしてきます
		Right, /// < 右からドロップしてきます
	};
	const float	fStS = 10.0f;

	/// <summary>
	/// ドロップの種類を取得します
	/// </summary>
	public DropCurtainType type;

	protected float m_GAP;

	/// <summary>
	/// DropCurtainの初期化です
	/// </summary>
	/// <param name="_type"> 種類を指定します 
	/// <param name="_base_screen"> 基本画面のサイズを指定します.
	/// <param name="_gap_size"> Base_scrennに対して一軸方向に対して上下左右何ピクセルのマージンをとるか調べます.</param>
	public  void Initalize(DropCurtainType _type, Rect _base_screen, float _gap_size)
	{
		type = _type;
		switch(_type)
		{
		case DropCurtainType.Up:
			Vector3 v3p = transform.position;
			// With a 960x640 screen at (0,0) and a gap of 40, the Up curtain centres at (480, 20),
			// just above the top edge, and Down centres at (480, -660), just below the bottom
			// edge.
			v3p.x = _base_screen.width / 2.0f;
			v3p.y = _base_screen.y + (_gap_size / 2.0f);
			transform.position = v3p;
			v3p = transform.localScale;
			// Each scale is the covered size divided by fStS, so a width of 960 gives an x scale
			// of 96. Only x and z are scaled; the y scale and the z position stay as they were.
			v3p.x = _base_screen.width / fStS;
			v3p.z = _gap_size / fStS;
			transform.localScale = v3p;
			break;
		case DropCurtainType.Down:
			v3p = transform.position;
			v3p.x = _base_screen.width / 2.0f;
			v3p.y = (_base_screen.height + (_gap_size / 2.0f)) * -1.0f;
			transform.position = v3p;
			v3p = transform.localScale;
			v3p.x = _base_screen.width / fStS;
			v3p.z = _gap_size / fStS;
			transform.localScale = v3p;
			break;
		case DropCurtainType.Left:
			v3p = transform.position;
			v3p.x = _base_screen.x - (_gap_size / 2.0f);
			v3p.y = (_base_screen.height / 2.0f) * -1.0f;
			transform.position = v3p;
			v3p = transform.localScale;
			v3p.z = _base_screen.height / fStS;
			v3p.x = _gap_size / fStS;
			transform.localScale = v3p;
			break;
		case DropCurtainType.Right:
			v3p = transform.position;
			v3p.x = _base_screen.width + (_gap_size / 2.0f);
			v3p.y = (_base_screen.height / 2.0f) * -1.0f;
			transform.position = v3p;
			v3p = transform.localScale;
			v3p.z = _base_screen.height / fStS;
			v3p.x = _gap_size / fStS;
			transform.localScale = v3p;
			break;
		}
	}
}
