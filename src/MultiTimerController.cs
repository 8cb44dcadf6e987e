/*
 * Empty MonoBehaviour: its Start and Update do nothing.
 */
using UnityEngine;

public class MultiTimerController : MonoBehaviour
{
    #region MonoCallBack
    void Start()
    {
    }

    void Update()
    {
    }
    #endregion
}
