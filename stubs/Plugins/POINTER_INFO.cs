// Stands in for EZ GUI's (AnBSoft) input types: POINTER_INFO with its INPUT_EVENT, EZInputDelegate, Rect3D.
using UnityEngine;

public delegate void EZInputDelegate(ref POINTER_INFO ptr);

public struct POINTER_INFO
{
	public enum INPUT_EVENT
	{
		NO_CHANGE,
		RELEASE,
		TAP,
		DRAG,
		RELEASE_OFF
	}

	public INPUT_EVENT evt;
	public AutoSpriteControlBase targetObj;
	public Ray ray;		// from the UI camera through the pointer
}

/// A rectangle in 3D space given by three corners (top-left, top-right, bottom-left).
public struct Rect3D
{
	private Vector3 topLeft;
	private Vector3 topRight;
	private Vector3 bottomLeft;

	public void FromPoints(Vector3 tl, Vector3 tr, Vector3 bl)
	{
		topLeft = tl;
		topRight = tr;
		bottomLeft = bl;
	}

	/// Transforms the corners by an affine matrix (e.g. localToWorldMatrix).
	public void MultFast(Matrix4x4 matrix)
	{
		topLeft = matrix.MultiplyPoint3x4(topLeft);
		topRight = matrix.MultiplyPoint3x4(topRight);
		bottomLeft = matrix.MultiplyPoint3x4(bottomLeft);
	}
}
