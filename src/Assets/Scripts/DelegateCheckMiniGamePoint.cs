/*
 * Callback signature taking two time IDs, a touch rating, a position and a pop flag.
 */
using UnityEngine;

public delegate void DelegateCheckMiniGamePoint(int timeID, int timeIDNext, MiniGameTouchValue val, Vector3 pos, bool isPop);
