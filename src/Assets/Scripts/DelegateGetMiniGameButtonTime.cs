/*
 * Callback signature returning a float from integer type and num arguments.
 */
using UnityEngine;

public delegate float DelegateGetMiniGameButtonTime(int type, int num);
