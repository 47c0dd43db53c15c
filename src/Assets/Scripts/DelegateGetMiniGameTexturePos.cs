/*
 * Callback signature returning an integer from integer typeno and no arguments.
 */
using UnityEngine;

public delegate int DelegateGetMiniGameTexturePos(int typeno, int no);
