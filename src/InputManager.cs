/*
 * Delivers letter-key presses to subscribers that fire only once, and selects which Input System
 * action map the serialized PlayerInput uses. Subscribers attach through the XPressed events.
 * Their accessors keep each key's multicast delegate and a matching handler list in step. The OnX
 * method for that key invokes the delegate and then detaches everything in the list, so a
 * subscriber must attach again to hear the next press. SavesMapping copies the live lists aside,
 * Reset detaches and empties them, and SetMapping re-attaches the copies, so a caller can park the
 * current subscriptions and bring them back later. StopControl turns every OnX into a no-op
 * without touching any subscription.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Class used to manage players inputs
/// </summary>
public class InputManager : Engine.Utils.Singleton<InputManager>
{
    #region Fields

    /// <summary>
    /// In the Inspector the Debug header and spacing appear above _stopControl, grouping it with
    /// the serialized fields that follow. While _stopControl is true every OnX returns before
    /// invoking anything, so subscribers stay attached and fire on the first press after it is
    /// cleared.
    /// </summary>
    [Space]
    [Header("Debug")]
    [SerializeField] private bool _stopControl = false;
    /// <summary>
    /// ChangeControlMap uses this to switch action maps. Init skips the switch when it is
    /// unassigned, but ChangeControlMap dereferences it without a check, so it must be assigned
    /// before ChangeControlMap is called directly.
    /// </summary>
    [SerializeField] private PlayerInput _playerInput;
    /// <summary>
    /// Starting scheme read by Init. Every ChangeControlMap call overwrites it, so after any switch
    /// it holds the scheme last applied.
    /// </summary>
    [SerializeField] private EControls _control;
    /// <summary>
    /// When set, ChangeControlMap logs the current action map after each switch.
    /// </summary>
    [SerializeField] private bool _debug;
    /// <summary>
    /// Public multicast delegates behind the XPressed events. A handler added to one of these
    /// fields directly skips the handler lists, so neither the cleanup in OnX nor Reset ever
    /// removes it: it fires on every press until someone subtracts it by hand.
    /// </summary>
    public  Action _aPressed;
    public  Action _zPressed;
    public  Action _ePressed;
    public  Action _rPressed;
    public  Action _tPressed;
    public  Action _yPressed;
    public  Action _uPressed;
    public  Action _iPressed;
    public  Action _oPressed;
    public  Action _pPressed;
    public  Action _qPressed;
    public  Action _sPressed;
    public  Action _dPressed;
    public  Action _fPressed;
    public  Action _gPressed;
    public  Action _hPressed;
    public  Action _jPressed;
    public  Action _kPressed;
    public  Action _lPressed;
    public  Action _mPressed;

    //Save temp last
    private List<Action> _aPressedHandlers = new List<Action>();
    private List<Action> _zPressedHandlers = new List<Action>();
    private List<Action> _ePressedHandlers = new List<Action>();
    private List<Action> _rPressedHandlers = new List<Action>();
    private List<Action> _tPressedHandlers = new List<Action>();
    private List<Action> _yPressedHandlers = new List<Action>();
    private List<Action> _uPressedHandlers = new List<Action>();
    private List<Action> _iPressedHandlers = new List<Action>();
    private List<Action> _oPressedHandlers = new List<Action>();
    private List<Action> _pPressedHandlers = new List<Action>();
    private List<Action> _qPressedHandlers = new List<Action>();
    private List<Action> _sPressedHandlers = new List<Action>();
    private List<Action> _dPressedHandlers = new List<Action>();
    private List<Action> _fPressedHandlers = new List<Action>();
    private List<Action> _gPressedHandlers = new List<Action>();
    private List<Action> _hPressedHandlers = new List<Action>();
    private List<Action> _jPressedHandlers = new List<Action>();
    private List<Action> _kPressedHandlers = new List<Action>();
    private List<Action> _lPressedHandlers = new List<Action>();
    private List<Action> _mPressedHandlers = new List<Action>();
    /// <summary>
    /// Snapshots filled by SavesMapping and drained by SetMapping. Reset leaves them untouched,
    /// which is what lets a save, reset, restore sequence bring the earlier subscribers back.
    /// </summary>
    private List<Action> _aPressedHandlersSaved = new List<Action>();
    private List<Action> _zPressedHandlersSaved = new List<Action>();
    private List<Action> _ePressedHandlersSaved = new List<Action>();
    private List<Action> _rPressedHandlersSaved = new List<Action>();
    private List<Action> _tPressedHandlersSaved = new List<Action>();
    private List<Action> _yPressedHandlersSaved = new List<Action>();
    private List<Action> _uPressedHandlersSaved = new List<Action>();
    private List<Action> _iPressedHandlersSaved = new List<Action>();
    private List<Action> _oPressedHandlersSaved = new List<Action>();
    private List<Action> _pPressedHandlersSaved = new List<Action>();
    private List<Action> _qPressedHandlersSaved = new List<Action>();
    private List<Action> _sPressedHandlersSaved = new List<Action>();
    private List<Action> _dPressedHandlersSaved = new List<Action>();
    private List<Action> _fPressedHandlersSaved = new List<Action>();
    private List<Action> _gPressedHandlersSaved = new List<Action>();
    private List<Action> _hPressedHandlersSaved = new List<Action>();
    private List<Action> _jPressedHandlersSaved = new List<Action>();
    private List<Action> _kPressedHandlersSaved = new List<Action>();
    private List<Action> _lPressedHandlersSaved = new List<Action>();
    private List<Action> _mPressedHandlersSaved = new List<Action>();

    #endregion

    #region Properties

    /// <summary>
    /// Setting this to true suspends all twenty OnX methods at once. Nothing is queued, so presses
    /// that arrive in the meantime are dropped rather than replayed later.
    /// </summary>
    public bool StopControl
    {
        get
        {
            return this._stopControl;
        }
        set
        {
            this._stopControl = value;
        }
    }

    /// <summary>
    /// There is no setter, so the reference only ever comes from the serialized field.
    /// </summary>
    public PlayerInput PlayerInput
    {
        get
        {
            return this._playerInput;
        }
    }

    /// <summary>
    /// Reports the scheme last applied by ChangeControlMap, or the serialized starting value if no
    /// switch has happened yet.
    /// </summary>
    public EControls Controls
    {
        get
        {
            return _control;
        }
    }

    #endregion

    #region Events

    /// <summary>
    /// Event for A press
    /// </summary>
    public event Action APressed
    {
        // Each subscription is recorded in _aPressedHandlers so OnA and Reset can later detach it.
        // Removing the value before adding means a second add of the same handler through this
        // event does not make it fire twice, but the list still grows: adding h twice leaves the
        // delegate holding h once and the list holding [h, h].
        add
        {
            _aPressed -= value;
            _aPressedHandlers.Add(value);
            _aPressed += value;
        }

        // List.Remove drops only the first matching entry, and subtracting an absent handler from
        // a delegate does nothing, so removing something never subscribed is harmless. With the
        // [h, h] list from a double add, one removal empties the delegate but leaves [h] in the
        // list.
        remove
        {
            _aPressedHandlers.Remove(value);
            _aPressed -= value;
        }
    }

    /// <summary>
    /// Event for Z press
    /// </summary>
    public event Action ZPressed
    {
        // Same bookkeeping as APressed. OnZ relies on _zPressed and _zPressedHandlers staying
        // paired when it detaches handlers after firing.
        add
        {
            _zPressed -= value;
            _zPressedHandlers.Add(value);
            _zPressed += value;
        }

        remove
        {
            _zPressedHandlers.Remove(value);
            _zPressed -= value;
        }
    }

    /// <summary>
    /// Event for E press
    /// </summary>
    public event Action EPressed
    {
        add
        {
            _ePressed -= value;
            _ePressedHandlers.Add(value);
            _ePressed += value;
        }

        remove
        {
            _ePressedHandlers.Remove(value);
            _ePressed -= value;
        }
    }

    /// <summary>
    /// Event for R press
    /// </summary>
    public event Action RPressed
    {
        add
        {
            _rPressed -= value;
            _rPressedHandlers.Add(value);
            _rPressed += value;
        }

        remove
        {
            _rPressedHandlers.Remove(value);
            _rPressed -= value;
        }
    }

    /// <summary>
    /// Event for T press
    /// </summary>
    public event Action TPressed
    {
        add
        {
            _tPressed -= value;
            _tPressedHandlers.Add(value);
            _tPressed += value;
        }

        remove
        {
            _tPressedHandlers.Remove(value);
            _tPressed -= value;
        }
    }

    /// <summary>
    /// Event for Y press
    /// </summary>
    public event Action YPressed
    {
        add
        {
            _yPressed -= value;
            _yPressedHandlers.Add(value);
            _yPressed += value;
        }

        remove
        {
            _yPressedHandlers.Remove(value);
            _yPressed -= value;
        }
    }

    /// <summary>
    /// Event for U press
    /// </summary>
    public event Action UPressed
    {
        add
        {
            _uPressed -= value;
            _uPressedHandlers.Add(value);
            _uPressed += value;
        }

        remove
        {
            _uPressedHandlers.Remove(value);
            _uPressed -= value;
        }
    }

    /// <summary>
    /// Event for I press
    /// </summary>
    public event Action IPressed
    {
        add
        {
            _iPressed -= value;
            _iPressedHandlers.Add(value);
            _iPressed += value;
        }

        remove
        {
            _iPressedHandlers.Remove(value);
            _iPressed -= value;
        }
    }
    /// <summary>
    /// Event for O press
    /// </summary>
    public event Action OPressed
    {
        add
        {
            _oPressed -= value;
            _oPressedHandlers.Add(value);
            _oPressed += value;
        }

        remove
        {
            _oPressedHandlers.Remove(value);
            _oPressed -= value;
        }
    }
    /// <summary>
    /// Event for P press
    /// </summary>
    public event Action PPressed
    {
        add
        {
            _pPressed -= value;
            _pPressedHandlers.Add(value);
            _pPressed += value;
        }

        remove
        {
            _pPressedHandlers.Remove(value);
            _pPressed -= value;
        }
    }
    /// <summary>
    /// Event for Q press
    /// </summary>
    public event Action QPressed
    {
        add
        {
            _qPressed -= value;
            _qPressedHandlers.Add(value);
            _qPressed += value;
        }

        remove
        {
            _qPressedHandlers.Remove(value);
            _qPressed -= value;
        }
    }
    /// <summary>
    /// Event for S press
    /// </summary>
    public event Action SPressed
    {
        add
        {
            _sPressed -= value;
            _sPressedHandlers.Add(value);
            _sPressed += value;
        }

        remove
        {
            _sPressedHandlers.Remove(value);
            _sPressed -= value;
        }
    }
    /// <summary>
    /// Event for D press
    /// </summary>
    public event Action DPressed
    {
        add
        {
            _dPressed -= value;
            _dPressedHandlers.Add(value);
            _dPressed += value;
        }

        remove
        {
            _dPressedHandlers.Remove(value);
            _dPressed -= value;
        }
    }
    /// <summary>
    /// Event for F press
    /// </summary>
    public event Action FPressed
    {
        add
        {
            _fPressed -= value;
            _fPressedHandlers.Add(value);
            _fPressed += value;
        }

        remove
        {
            _fPressedHandlers.Remove(value);
            _fPressed -= value;
        }
    }

    /// <summary>
    /// Event for G press
    /// </summary>
    public event Action GPressed
    {
        add
        {
            _gPressed -= value;
            _gPressedHandlers.Add(value);
            _gPressed += value;
        }

        remove
        {
            _gPressedHandlers.Remove(value);
            _gPressed -= value;
        }
    }

    /// <summary>
    /// Event for H press
    /// </summary>
    public event Action HPressed
    {
        add
        {
            _hPressed -= value;
            _hPressedHandlers.Add(value);
            _hPressed += value;
        }

        remove
        {
            _hPressedHandlers.Remove(value);
            _hPressed -= value;
        }
    }

    /// <summary>
    /// Event for J press
    /// </summary>
    public event Action JPressed
    {
        add
        {
            _jPressed -= value;
            _jPressedHandlers.Add(value);
            _jPressed += value;
        }

        remove
        {
            _jPressedHandlers.Remove(value);
            _jPressed -= value;
        }
    }

    /// <summary>
    /// Event for K press
    /// </summary>
    public event Action KPressed
    {
        add
        {
            _kPressed -= value;
            _kPressedHandlers.Add(value);
            _kPressed += value;
        }

        remove
        {
            _kPressedHandlers.Remove(value);
            _kPressed -= value;
        }
    }

    /// <summary>
    /// Event for L press
    /// </summary>
    public event Action LPressed
    {
        add
        {
            _lPressed -= value;
            _lPressedHandlers.Add(value);
            _lPressed += value;
        }

        remove
        {
            _lPressedHandlers.Remove(value);
            _lPressed -= value;
        }
    }

    /// <summary>
    /// Event for M press
    /// </summary>
    public event Action MPressed
    {
        add
        {
            _mPressed -= value;
            _mPressedHandlers.Add(value);
            _mPressed += value;
        }

        remove
        {
            _mPressedHandlers.Remove(value);
            _mPressed -= value;
        }
    }

    #endregion

    #region Monobehaviour

    /// <summary>
    /// Called when script is initialized
    /// </summary>
    public void Init()
    {
        // Acts only when a PlayerInput is assigned. Any _control value other than VA goes to the
        // VF map here, while ChangeControlMap sends unhandled values to VA; that default is never
        // reached from Init, because Init passes only VA or VF.
        if (_playerInput != null)
        {
            if (_control == EControls.VA)
                ChangeControlMap(EControls.VA);
            else
                ChangeControlMap(EControls.VF);
        }
    }

    /// <summary>
    /// Appends each key's current subscribers to its saved list without clearing the saved list
    /// first, so two calls before a SetMapping store every handler twice. Only references are
    /// copied: the live subscriptions stay attached until Reset or the next press of that key.
    /// </summary>
    public void SavesMapping()
    {
        // AddRange keeps list order, and SetMapping later walks the saved lists from the end.
        _aPressedHandlersSaved.AddRange(_aPressedHandlers);
        _zPressedHandlersSaved.AddRange(_zPressedHandlers);
        _ePressedHandlersSaved.AddRange(_ePressedHandlers);
        _rPressedHandlersSaved.AddRange(_rPressedHandlers);
        _tPressedHandlersSaved.AddRange(_tPressedHandlers);
        _yPressedHandlersSaved.AddRange(_yPressedHandlers);
        _uPressedHandlersSaved.AddRange(_uPressedHandlers);
        _iPressedHandlersSaved.AddRange(_iPressedHandlers);
        _oPressedHandlersSaved.AddRange(_oPressedHandlers);
        _pPressedHandlersSaved.AddRange(_pPressedHandlers);
        _qPressedHandlersSaved.AddRange(_qPressedHandlers);
        _sPressedHandlersSaved.AddRange(_sPressedHandlers);
        _dPressedHandlersSaved.AddRange(_dPressedHandlers);
        _fPressedHandlersSaved.AddRange(_fPressedHandlers);
        _gPressedHandlersSaved.AddRange(_gPressedHandlers);
        _hPressedHandlersSaved.AddRange(_hPressedHandlers);
        _jPressedHandlersSaved.AddRange(_jPressedHandlers);
        _kPressedHandlersSaved.AddRange(_kPressedHandlers);
        _lPressedHandlersSaved.AddRange(_lPressedHandlers);
        _mPressedHandlersSaved.AddRange(_mPressedHandlers);
    }

    /// <summary>
    /// Re-attaches saved handlers through the events, so they are tracked in the live lists again,
    /// then empties each saved list so a second call does nothing. If it runs without a Reset in
    /// between, each delegate still holds one copy per handler, because the add accessor removes
    /// before adding, but the live list entries double.
    /// </summary>
    public void SetMapping()
    {
        // The backwards walk reverses the order: saved [a, b] is re-added as b then a, so after
        // the round trip the delegate invokes b before a.
        for (int i = _aPressedHandlersSaved.Count - 1; i >= 0; i--)
        {
            APressed += _aPressedHandlersSaved[i];
        }
        _aPressedHandlersSaved.Clear();

        for (int i = _zPressedHandlersSaved.Count - 1; i >= 0; i--)
        {
            ZPressed += _zPressedHandlersSaved[i];
        }
        _zPressedHandlersSaved.Clear();

        for (int i = _ePressedHandlersSaved.Count - 1; i >= 0; i--)
        {
            EPressed += _ePressedHandlersSaved[i];
        }
        _ePressedHandlersSaved.Clear();

        for (int i = _rPressedHandlersSaved.Count - 1; i >= 0; i--)
        {
            RPressed += _rPressedHandlersSaved[i];
        }
        _rPressedHandlersSaved.Clear();

        for (int i = _tPressedHandlersSaved.Count - 1; i >= 0; i--)
        {
            TPressed += _tPressedHandlersSaved[i];
        }
        _tPressedHandlersSaved.Clear();

        for (int i = _yPressedHandlersSaved.Count - 1; i >= 0; i--)
        {
            YPressed += _yPressedHandlersSaved[i];
        }
        _yPressedHandlersSaved.Clear();

        for (int i = _uPressedHandlersSaved.Count - 1; i >= 0; i--)
        {
            UPressed += _uPressedHandlersSaved[i];
        }
        _uPressedHandlersSaved.Clear();

        for (int i = _iPressedHandlersSaved.Count - 1; i >= 0; i--)
        {
            IPressed += _iPressedHandlersSaved[i];
        }
        _iPressedHandlersSaved.Clear();

        for (int i = _oPressedHandlersSaved.Count - 1; i >= 0; i--)
        {
            OPressed += _oPressedHandlersSaved[i];
        }
        _oPressedHandlersSaved.Clear();

        for (int i = _pPressedHandlersSaved.Count - 1; i >= 0; i--)
        {
            PPressed += _pPressedHandlersSaved[i];
        }
        _pPressedHandlersSaved.Clear();

        for (int i = _qPressedHandlersSaved.Count - 1; i >= 0; i--)
        {
            QPressed += _qPressedHandlersSaved[i];
        }
        _qPressedHandlersSaved.Clear();

        for (int i = _sPressedHandlersSaved.Count - 1; i >= 0; i--)
        {
            SPressed += _sPressedHandlersSaved[i];
        }
        _sPressedHandlersSaved.Clear();

        for (int i = _dPressedHandlersSaved.Count - 1; i >= 0; i--)
        {
            DPressed += _dPressedHandlersSaved[i];
        }
        _dPressedHandlersSaved.Clear();

        for (int i = _fPressedHandlersSaved.Count - 1; i >= 0; i--)
        {
            FPressed += _fPressedHandlersSaved[i];
        }
        _fPressedHandlersSaved.Clear();

        for (int i = _gPressedHandlersSaved.Count - 1; i >= 0; i--)
        {
            GPressed += _gPressedHandlersSaved[i];
        }
        _gPressedHandlersSaved.Clear();

        for (int i = _hPressedHandlersSaved.Count - 1; i >= 0; i--)
        {
            HPressed += _hPressedHandlersSaved[i];
        }
        _hPressedHandlersSaved.Clear();

        for (int i = _jPressedHandlersSaved.Count - 1; i >= 0; i--)
        {
            JPressed += _jPressedHandlersSaved[i];
        }
        _jPressedHandlersSaved.Clear();

        for (int i = _kPressedHandlersSaved.Count - 1; i >= 0; i--)
        {
            KPressed += _kPressedHandlersSaved[i];
        }
        _kPressedHandlersSaved.Clear();

        for (int i = _lPressedHandlersSaved.Count - 1; i >= 0; i--)
        {
            LPressed += _lPressedHandlersSaved[i];
        }
        _lPressedHandlersSaved.Clear();

        for (int i = _mPressedHandlersSaved.Count - 1; i >= 0; i--)
        {
            // Within each key the saved list is restored back to front, the same as for every
            // other key above.
            MPressed += _mPressedHandlersSaved[i];
        }
        _mPressedHandlersSaved.Clear();
    }

    /// <summary>
    /// Detaches every tracked handler from all twenty keys and empties the live lists. The saved
    /// lists are left as they are for SetMapping.
    /// </summary>
    public void Reset()
    {
        // The loop must run from the end, because each APressed -= goes through the remove
        // accessor, which deletes an entry from this same list. A forward index would shift past
        // entries and skip them.
        for (int i = _aPressedHandlers.Count - 1; i >= 0; i--)
        {
            APressed -= _aPressedHandlers[i];
        }
        _aPressedHandlers.Clear();

        for (int i = _zPressedHandlers.Count - 1; i >= 0; i--)
        {
            ZPressed -= _zPressedHandlers[i];
        }
        _zPressedHandlers.Clear();

        for (int i = _ePressedHandlers.Count - 1; i >= 0; i--)
        {
            EPressed -= _ePressedHandlers[i];
        }
        _ePressedHandlers.Clear();

        for (int i = _rPressedHandlers.Count - 1; i >= 0; i--)
        {
            RPressed -= _rPressedHandlers[i];
        }
        _rPressedHandlers.Clear();

        for (int i = _tPressedHandlers.Count - 1; i >= 0; i--)
        {
            TPressed -= _tPressedHandlers[i];
        }
        _tPressedHandlers.Clear();

        for (int i = _yPressedHandlers.Count - 1; i >= 0; i--)
        {
            YPressed -= _yPressedHandlers[i];
        }
        _yPressedHandlers.Clear();

        for (int i = _uPressedHandlers.Count - 1; i >= 0; i--)
        {
            UPressed -= _uPressedHandlers[i];
        }
        _uPressedHandlers.Clear();

        for (int i = _iPressedHandlers.Count - 1; i >= 0; i--)
        {
            IPressed -= _iPressedHandlers[i];
        }
        _iPressedHandlers.Clear();

        for (int i = _oPressedHandlers.Count - 1; i >= 0; i--)
        {
            OPressed -= _oPressedHandlers[i];
        }
        _oPressedHandlers.Clear();

        for (int i = _pPressedHandlers.Count - 1; i >= 0; i--)
        {
            PPressed -= _pPressedHandlers[i];
        }
        _pPressedHandlers.Clear();

        for (int i = _qPressedHandlers.Count - 1; i >= 0; i--)
        {
            QPressed -= _qPressedHandlers[i];
        }
        _qPressedHandlers.Clear();

        for (int i = _sPressedHandlers.Count - 1; i >= 0; i--)
        {
            SPressed -= _sPressedHandlers[i];
        }
        _sPressedHandlers.Clear();

        for (int i = _dPressedHandlers.Count - 1; i >= 0; i--)
        {
            DPressed -= _dPressedHandlers[i];
        }
        _dPressedHandlers.Clear();

        for (int i = _fPressedHandlers.Count - 1; i >= 0; i--)
        {
            FPressed -= _fPressedHandlers[i];
        }
        _fPressedHandlers.Clear();

        for (int i = _gPressedHandlers.Count - 1; i >= 0; i--)
        {
            GPressed -= _gPressedHandlers[i];
        }
        _gPressedHandlers.Clear();

        for (int i = _hPressedHandlers.Count - 1; i >= 0; i--)
        {
            HPressed -= _hPressedHandlers[i];
        }
        _hPressedHandlers.Clear();

        for (int i = _jPressedHandlers.Count - 1; i >= 0; i--)
        {
            JPressed -= _jPressedHandlers[i];
        }
        _jPressedHandlers.Clear();

        for (int i = _kPressedHandlers.Count - 1; i >= 0; i--)
        {
            KPressed -= _kPressedHandlers[i];
        }
        _kPressedHandlers.Clear();

        for (int i = _lPressedHandlers.Count - 1; i >= 0; i--)
        {
            LPressed -= _lPressedHandlers[i];
        }
        _lPressedHandlers.Clear();

        for (int i = _mPressedHandlers.Count - 1; i >= 0; i--)
        {
            // As with every key, only handlers recorded in the list are detached; anything added
            // straight to _mPressed stays.
            MPressed -= _mPressedHandlers[i];
        }
        _mPressedHandlers.Clear();
    }





    #endregion

    #region Methods

    /// <summary>
    /// Used to know change action control type or keyboards
    /// </summary>
    public void ChangeControlMap(EControls controls)
    {
        // Switches the PlayerInput to the named action map and records the scheme in _control, so
        // Controls and any later Init see the new choice.
        switch (controls)
        {
            case EControls.VF:
                _playerInput.SwitchCurrentActionMap("ControllerVF");
                _control = EControls.VF;
                break;

            case EControls.VA:
                _playerInput.SwitchCurrentActionMap("ControllerVA");
                _control = EControls.VA;
                break;

            // Any other enum value is treated as VA, both for the map and for _control, so after
            // this call Controls reports VA rather than the unhandled value.
            default:
                _playerInput.SwitchCurrentActionMap("ControllerVA");
                _control = EControls.VA;
                break;
        }

        // The log runs after the switch, so it shows the map in effect once the call completes.
        if (_debug)
        {
            Debug.Log(_playerInput.currentActionMap);
        }
    }

    #endregion

    #region Events

    /// <summary>
    /// Called when A is pressed
    /// </summary>
    public void OnA()
    {
        // A paused manager returns before the null check, so handlers neither fire nor get
        // detached, and they stay waiting for the next press.
        if (_stopControl)
            return;

        // With no delegate there is nothing to fire, and the list is not cleared either, so an
        // entry left over from the double-add case in APressed stays until Reset.
        if (_aPressed == null)
        {
            return;
        }

        // Every handler runs before any is detached. A handler that subscribes to APressed again
        // during this call lands in _aPressedHandlers and is removed by the loop below, so it does
        // not survive to the next press. If a handler throws, the loop is skipped and all handlers
        // stay attached.
        _aPressed?.Invoke();


        // This backwards walk is what makes subscriptions one-shot. Each APressed -= removes the
        // current entry from this list, so i stays a valid index until the list is empty.
        for (int i = _aPressedHandlers.Count - 1; i >= 0; i--)
        {
            APressed -= _aPressedHandlers[i];
        }
        _aPressedHandlers.Clear();
    }

    /// <summary>
    /// Called when Z is pressed
    /// </summary>
    public void OnZ()
    {
        // Same one-shot flow as OnA, working on _zPressed and _zPressedHandlers. A caller that
        // wants every Z press must subscribe again after each one fires.
        if (_stopControl)
            return;

        if (_zPressed == null)
        {
            return;
        }

        _zPressed?.Invoke();


        // Example: with subscribers a and b, one Z press calls a then b, and this loop leaves both
        // the delegate and the list empty, so a second press returns at the null check.
        for (int i = _zPressedHandlers.Count - 1; i >= 0; i--)
        {
            ZPressed -= _zPressedHandlers[i];
        }
        _zPressedHandlers.Clear();
    }

    /// <summary>
    /// Called when E is pressed
    /// </summary>
    public void OnE()
    {
        // While StopControl is true an E press is ignored entirely; the same subscribers fire once
        // control resumes.
        if (_stopControl)
            return;

        if (_ePressed == null)
        {
            return;
        }

        _ePressed?.Invoke();


        for (int i = _ePressedHandlers.Count - 1; i >= 0; i--)
        {
            EPressed -= _ePressedHandlers[i];
        }
        _ePressedHandlers.Clear();
    }

    /// <summary>
    /// Called when R is pressed
    /// </summary>
    public void OnR()
    {
        if (_stopControl)
            return;

        if (_rPressed == null)
        {
            return;
        }

        _rPressed?.Invoke();


        // Detaching goes through RPressed rather than _rPressed directly, so the list and the
        // delegate shrink together.
        for (int i = _rPressedHandlers.Count - 1; i >= 0; i--)
        {
            RPressed -= _rPressedHandlers[i];
        }
        _rPressedHandlers.Clear();
    }

    /// <summary>
    /// Called when T is pressed
    /// </summary>
    public void OnT()
    {
        if (_stopControl)
            return;

        if (_tPressed == null)
        {
            return;
        }

        _tPressed?.Invoke();


        for (int i = _tPressedHandlers.Count - 1; i >= 0; i--)
        {
            TPressed -= _tPressedHandlers[i];
        }
        _tPressedHandlers.Clear();
    }

    /// <summary>
    /// Called when Y is pressed
    /// </summary>
    public void OnY()
    {
        if (_stopControl)
            return;

        if (_yPressed == null)
        {
            return;
        }

        // Handlers added straight to the public _yPressed field run here too, but they are not in
        // _yPressedHandlers, so they stay attached afterwards.
        _yPressed?.Invoke();


        for (int i = _yPressedHandlers.Count - 1; i >= 0; i--)
        {
            YPressed -= _yPressedHandlers[i];
        }
        _yPressedHandlers.Clear();
    }

    /// <summary>
    /// Called when U is pressed
    /// </summary>
    public void OnU()
    {
        if (_stopControl)
            return;

        if (_uPressed == null)
        {
            return;
        }

        _uPressed?.Invoke();


        // After this loop UPressed has no tracked subscribers. Handlers copied earlier by
        // SavesMapping are not affected and can still be restored by SetMapping.
        for (int i = _uPressedHandlers.Count - 1; i >= 0; i--)
        {
            UPressed -= _uPressedHandlers[i];
        }
        _uPressedHandlers.Clear();
    }


    /// <summary>
    /// Called when I is pressed
    /// </summary>
    public void OnI()
    {
        if (_stopControl)
            return;

        if (_iPressed == null)
        {
            return;
        }

        _iPressed?.Invoke();


        for (int i = _iPressedHandlers.Count - 1; i >= 0; i--)
        {
            IPressed -= _iPressedHandlers[i];
        }
        _iPressedHandlers.Clear();
    }

    /// <summary>
    /// Called when O is pressed
    /// </summary>
    public void OnO()
    {
        if (_stopControl)
            return;

        if (_oPressed == null)
        {
            return;
        }

        // Invocation order follows the delegate, which after a SetMapping round trip is the
        // reverse of the original subscription order.
        _oPressed?.Invoke();


        for (int i = _oPressedHandlers.Count - 1; i >= 0; i--)
        {
            OPressed -= _oPressedHandlers[i];
        }
        _oPressedHandlers.Clear();
    }


    /// <summary>
    /// Called when P is pressed
    /// </summary>
    public void OnP()
    {
        if (_stopControl)
            return;

        if (_pPressed == null)
        {
            return;
        }

        _pPressed?.Invoke();


        for (int i = _pPressedHandlers.Count - 1; i >= 0; i--)
        {
            PPressed -= _pPressedHandlers[i];
        }
        _pPressedHandlers.Clear();
    }


    /// <summary>
    /// Called when Q is pressed
    /// </summary>
    public void OnQ()
    {
        if (_stopControl)
            return;

        if (_qPressed == null)
        {
            return;
        }

        _qPressed?.Invoke();


        for (int i = _qPressedHandlers.Count - 1; i >= 0; i--)
        {
            QPressed -= _qPressedHandlers[i];
        }
        _qPressedHandlers.Clear();
    }

    /// <summary>
    /// Called when S is pressed
    /// </summary>
    public void OnS()
    {
        if (_stopControl)
            return;

        if (_sPressed == null)
        {
            return;
        }

        _sPressed?.Invoke();


        // Each SPressed -= shortens _sPressedHandlers by one, so counting down from the last index
        // reaches zero exactly as the list empties.
        for (int i = _sPressedHandlers.Count - 1; i >= 0; i--)
        {
            SPressed -= _sPressedHandlers[i];
        }
        _sPressedHandlers.Clear();
    }


    /// <summary>
    /// Called when D is pressed
    /// </summary>
    public void OnD()
    {
        if (_stopControl)
            return;

        if (_dPressed == null)
        {
            return;
        }

        _dPressed?.Invoke();


        for (int i = _dPressedHandlers.Count - 1; i >= 0; i--)
        {
            DPressed -= _dPressedHandlers[i];
        }
        _dPressedHandlers.Clear();
    }


    /// <summary>
    /// Called when F is pressed
    /// </summary>
    public void OnF()
    {
        if (_stopControl)
            return;

        if (_fPressed == null)
        {
            return;
        }

        _fPressed?.Invoke();


        for (int i = _fPressedHandlers.Count - 1; i >= 0; i--)
        {
            FPressed -= _fPressedHandlers[i];
        }
        _fPressedHandlers.Clear();
    }

    /// <summary>
    /// Called when G is pressed
    /// </summary>
    public void OnG()
    {
        if (_stopControl)
            return;

        if (_gPressed == null)
        {
            return;
        }

        _gPressed?.Invoke();


        for (int i = _gPressedHandlers.Count - 1; i >= 0; i--)
        {
            GPressed -= _gPressedHandlers[i];
        }
        _gPressedHandlers.Clear();
    }

    /// <summary>
    /// Called when H is pressed
    /// </summary>
    public void OnH()
    {
        if (_stopControl)
            return;

        if (_hPressed == null)
        {
            return;
        }

        // An exception from any H handler leaves this method before the loop below, so every
        // subscriber stays attached for the next press.
        _hPressed?.Invoke();


        for (int i = _hPressedHandlers.Count - 1; i >= 0; i--)
        {
            HPressed -= _hPressedHandlers[i];
        }
        _hPressedHandlers.Clear();
    }

    /// <summary>
    /// Called when J is pressed
    /// </summary>
    public void OnJ()
    {
        if (_stopControl)
            return;

        if (_jPressed == null)
        {
            return;
        }

        _jPressed?.Invoke();


        for (int i = _jPressedHandlers.Count - 1; i >= 0; i--)
        {
            JPressed -= _jPressedHandlers[i];
        }
        _jPressedHandlers.Clear();
    }

    /// <summary>
    /// Called when K is pressed
    /// </summary>
    public void OnK()
    {
        if (_stopControl)
            return;

        if (_kPressed == null)
        {
            return;
        }

        _kPressed?.Invoke();


        for (int i = _kPressedHandlers.Count - 1; i >= 0; i--)
        {
            KPressed -= _kPressedHandlers[i];
        }
        _kPressedHandlers.Clear();
    }

    /// <summary>
    /// Called when L is pressed
    /// </summary>
    public void OnL()
    {
        if (_stopControl)
            return;

        if (_lPressed == null)
        {
            return;
        }

        _lPressed?.Invoke();


        for (int i = _lPressedHandlers.Count - 1; i >= 0; i--)
        {
            LPressed -= _lPressedHandlers[i];
        }
        _lPressedHandlers.Clear();
    }

    /// <summary>
    /// Called when M is pressed
    /// </summary>
    public void OnM()
    {
        // M is the last of the twenty keys. Adding a key takes a new delegate field, live and
        // saved lists, an event, lines in SavesMapping, SetMapping and Reset, and a method shaped
        // like this one.
        if (_stopControl)
            return;

        if (_mPressed == null)
        {
            return;
        }

        _mPressed?.Invoke();


        // Once the list is empty, a later SavesMapping stores no M subscribers until new ones
        // attach.
        for (int i = _mPressedHandlers.Count - 1; i >= 0; i--)
        {
            MPressed -= _mPressedHandlers[i];
        }
        _mPressedHandlers.Clear();
    }

    #endregion
}
