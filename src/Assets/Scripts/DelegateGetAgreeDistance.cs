/*
 * Callback signature mapping one integer argument to an integer result.
 */
using UnityEngine;

public delegate int DelegateGetAgreeDistance(int no);
