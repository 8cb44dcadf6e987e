/*
 * Two control layouts; the main menu picks its button sprite set by them.
 */
using UnityEngine;

public enum EControls
{
  VF,
  VA
}
