using UnityEngine;

/// <summary>
/// ポップアップを生成するフラグノード
/// </summary>
public class PopupNode : MonoBehaviour
{
}
