/*
 * Draws semi-transparent boxes as scene-view gizmos: either the box of a BoxCollider at this
 * object's position, or a free box placed from a given anchor.
 */
using UnityEngine;

/// <summary>
/// Gizmo描画用クラス
/// </summary>
public class GizmoUtility : MonoBehaviour
{
    /// <summary>
	/// Boxのpos基準
	/// </summary>
	public enum eBoxDrawPosType
    {
        Center,
        CenterBottom,
    }

    [SerializeField]
    BoxCollider _drawTargetBoxCollider;

    [SerializeField]
    bool _enableDraw = true;

    [SerializeField]
    Color _gizmoColor = new Color(1.0f, 0.0f, 0.0f, 0.5f);

    void OnDrawGizmos()
    {
        if (_enableDraw)
        {
            DrawBoxCollider(transform.position, _drawTargetBoxCollider, _gizmoColor);
        }
    }

    /// <summary>
    /// The box is drawn at pos plus the collider's center with the collider's raw size and no
    /// rotation or scale applied. A null collider draws nothing.
    /// </summary>
    public static void DrawBoxCollider(Vector3 pos, BoxCollider boxCollider, Color color)
    {
        if (boxCollider == null)
        {
            return;
        }

        Gizmos.color = color;

        Gizmos.DrawCube(pos + boxCollider.center, boxCollider.size);
    }

    public static void DrawBox(eBoxDrawPosType posType, Vector3 pos, Vector3 size, Color color)
    {
        Vector3 offsetPos = Vector3.zero;

        switch (posType)
        {
            case eBoxDrawPosType.Center:
                break;

            // CenterBottom treats pos as the center of the bottom face, so a box of height 2 is
            // centered 1 unit above pos.
            case eBoxDrawPosType.CenterBottom:
                offsetPos.y += size.y * 0.5f;
                break;
        }

        Gizmos.color = color;
        Gizmos.DrawCube(pos + offsetPos, size);
    }
}
