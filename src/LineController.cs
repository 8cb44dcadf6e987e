/*
 * Holds one row's PopperController list and a spawner reference. Poppers has no setter, but
 * callers can still change the list it returns.
 */
using System.Collections.Generic;
using UnityEngine;

public class LineController : MonoBehaviour
{

    [SerializeField]
    private List<PopperController> _poppers = new List<PopperController>();

    [SerializeField]
    private PopperSpawnerController _spawner;


    #region Proprities
    public List<PopperController> Poppers { get => _poppers; }

    public PopperSpawnerController Spawner { get => _spawner; set => _spawner = value; }


    #endregion

    #region MonoCallBack

    void Start()
    {
    }

    void Update()
    {
    }

    #endregion
}
