/// <summary>
/// UVアニメーションスプライト（ダイアログの m_accessSprite）
/// </summary>
public class UVAnimSprite : TouchSprite {
}
