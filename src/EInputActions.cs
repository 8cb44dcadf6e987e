/*
 * Names twenty input actions, each labelled by a single keyboard letter.
 */
using UnityEngine;

public enum EInputActions
{
  A, Z, E, R, T, Y, U, I, O, P, Q, S, D, F, G, H, J, K, L, M
}
