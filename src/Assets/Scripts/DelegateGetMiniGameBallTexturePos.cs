/*
 * Callback signature returning an integer from four integers: type, num, texpostype and no.
 */
using UnityEngine;

public delegate int DelegateGetMiniGameBallTexturePos(int type, int num, int texpostype, int no);
