/*
 * Callback signature that receives a single integer page argument.
 */
using UnityEngine;

public delegate void OnScrollEndDelegate(int _page);
