/*
 * Callback signature that receives a single integer page argument.
 */
using UnityEngine;

public delegate void OnScrollStartDelegate(int _page);
