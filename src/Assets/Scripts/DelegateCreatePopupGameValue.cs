/*
 * Callback signature that receives one Vector3 position and returns nothing.
 */
using UnityEngine;

public delegate void DelegateCreatePopupGameValue(Vector3 pos);
