/*
 * Drives a column of UI lines made of poppers. It places lines at spawn points, binds keyboard
 * events to the front line's poppers, and slides every line forward once the front line is
 * cleared. Start registers the controller with GameManager, spawns the lines and calls InitPopper,
 * which picks ten random keys, shows them on the front line and subscribes per-key handlers on
 * InputManager: shown keys pop a popper and score, while other keys get penalty handlers. When the
 * line ends, CheckLinePopper or Burst set _switchLine; Update then runs LerpLine each unpaused
 * frame, and LerpLine finally destroys the old front line and calls InitPopper again. The shared
 * _isPositiv flag tells the GetEventInPopper methods which kind of handler to subscribe, so it
 * must be set before each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Engine.Utils;
using UnityEngine;

public class PopperSpawnerController : MonoBehaviour
{
    [Header("Parameters")]
    [SerializeField] LineController _linePrefab;
    /// <summary>
    /// Ordered slots from front (index 0) to back. Line i rests at slot i, and the last slot has no
    /// resting line because SpawnNewLine places each incoming line there. LerpLine reads slot i for
    /// line i, so there can never be more lines than slots.
    /// </summary>
    [SerializeField] List<RectTransform> _spawnpoints = new();
    /// <summary>
    /// Only the y of this position is read: it is where the front line slides to while it leaves.
    /// </summary>
    [SerializeField] RectTransform _end;
    /// <summary>
    /// Maps each key bound to the front line to the popper it pops. The timer and infinite binding
    /// methods look poppers up here while subscribing, so a key must be added before its positive
    /// handler is bound. ClearEventOnLine empties it when the line is done.
    /// </summary>
    [SerializeField] Dictionary<EInputActions, PopperController> _firstLinePoppers = new();
    /// <summary>
    /// Parent transform of every instantiated line.
    /// </summary>
    [SerializeField] RectTransform _container;

    [Space]
    [Header("GameMode")]
    [SerializeField] bool _modeTimer = true;
    /// <summary>
    /// Infinite mode pops some poppers in advance, so the number left to press grows with
    /// _lineCount. It also makes ClearEventOnLine call GameManager.ResetDelay each time a line is
    /// cleared.
    /// </summary>
    [SerializeField] bool _modeInfinite = false;
    /// <summary>
    /// Two-player mode splits the front line's first ten poppers into two groups of five, one group
    /// per player.
    /// </summary>
    [SerializeField] bool _modeMulti = false;

    [Space]
    [Header("MovementTop")]
    [SerializeField] float _delayTop = 1;
    /// <summary>
    /// Scale of the front line relative to the others. SpawnAllLines applies it to the first line,
    /// and LerpLine grows the second line from 1 to this value while that line moves up to become
    /// the front.
    /// </summary>
    [SerializeField] float _scaleMult = 1.1f;

    [Space]
    [Header("Progression Settings")]
    [SerializeField] List<int> _progressionSteps = new() { 3, 5, 8, 10 };
    /// <summary>
    /// Line counts at which UpdateProgressionStep advances _currentStepIndex, at most one step per
    /// call.
    /// </summary>
    [SerializeField] List<int> _stepLines = new() { 1, 3, 7, 11 };

    [Space]
    [Header("MultiMode")]
    [SerializeField] Dictionary<EInputActions, PopperController> _player1Poppers = new();
    /// <summary>
    /// Player 2's five front-line poppers, filled the same way from the second key set.
    /// </summary>
    [SerializeField] Dictionary<EInputActions, PopperController> _player2Poppers = new();
    List<EInputActions> _player1Keys = new();
    List<EInputActions> _player2Keys = new();
    bool _player1Finished;
    bool _player2Finished;


    /// <summary>
    /// Entry i is the key shown on popper i. Start runs InitPopper, which replaces this list with
    /// the ten keys chosen for the front line, so these twenty entries only hold until then.
    /// </summary>
    List<EInputActions> _activeKeys = new()
    {
        EInputActions.A,
        EInputActions.Z,
        EInputActions.E,
        EInputActions.R,
        EInputActions.T,
        EInputActions.Y,
        EInputActions.U,
        EInputActions.I,
        EInputActions.O,
        EInputActions.P,
        EInputActions.Q,
        EInputActions.S,
        EInputActions.D,
        EInputActions.F,
        EInputActions.G,
        EInputActions.H,
        EInputActions.J,
        EInputActions.K,
        EInputActions.L,
        EInputActions.M
    };


    [Space]
    [Header("Debug")]
    [SerializeField] bool _switchLine;
    /// <summary>
    /// Lines on screen, ordered front to back. Index 0 is the line whose poppers are bound to keys.
    /// </summary>
    [SerializeField] List<LineController> _lines = new();
    /// <summary>
    /// Seconds elapsed in the current slide; reset to 0 when the slide ends.
    /// </summary>
    [SerializeField] float _timer;
    /// <summary>
    /// Index of the next _stepLines threshold. UpdateProgressionStep advances it, and it never
    /// exceeds _stepLines.Count.
    /// </summary>
    [SerializeField] int _currentStepIndex;
    /// <summary>
    /// Number of front lines set up so far. InitPopper increments it after binding, so
    /// GetActivePopCount sees 0 for the first line.
    /// </summary>
    [SerializeField] int _lineCount;
    /// <summary>
    /// Write-only setter through which Burst, LerpLine and ClearEventOnLine change _switchLine.
    /// </summary>
    bool SwitchLine
    {
        set => _switchLine = value;
    }

    /// <summary>
    /// Read by every GetEventInPopper method: true subscribes pop-and-score handlers, false
    /// subscribes only a penalty handler. PopRandomPoppers leaves it false, which is why InitPopper
    /// sets it back to true inside its loop.
    /// </summary>
    bool _isPositiv = true;

    void Start()
    {
        // Registers this instance on the GameManager singleton, which must already exist when
        // Start runs.
        GameManager.Instance.PopperSpawnerController = this;
        // Forces canvas layout so the spawn point RectTransforms report their laid-out positions
        // before SpawnAllLines reads them.
        Canvas.ForceUpdateCanvases();
        // Lines must exist before InitPopper runs, because it binds keys to the poppers of
        // _lines[0].
        SpawnAllLines();
        InitPopper();
    }
    void Update()
    {
        // While paused, _timer is not advanced either, so the slide resumes where it stopped.
        if (_switchLine && !GameManager.Instance.IsInPause)
            LerpLine();
    }

    /// <summary>
    /// Ends the front line at once: pops every popper on it, empties _firstLinePoppers and starts
    /// the slide. Unlike CheckLinePopper, it adds no line at the back and leaves StopControl
    /// unchanged.
    /// </summary>
    public void Burst()
    {
        // With no lines left there is nothing to pop, so the call is ignored.
        if(_lines.Count == 0)
            return;
        foreach (var popper in _lines[0].Poppers)
            popper.Popped();
        // Through ClearEventOnLine this also resets GameManager's delay in infinite mode.
        ClearEventOnLine();
        SwitchLine = true;
    }

    /// <summary>
    /// Sets the alpha of every front-line popper's Image to alpha and keeps its RGB. Each popper
    /// needs an Image component, and _lines must hold at least one line.
    /// </summary>
    public void AnimationFirstLine(float alpha)
    {
        for (int i = 0; i < _lines[0].Poppers.Count; i++)
        {
            // Color is a struct, so it is copied, changed and then assigned back; changing only
            // the copy would not affect the Image.
            var color = _lines[0].Poppers[i].GetComponent<UnityEngine.UI.Image>().color;
            color.a = alpha;
            _lines[0].Poppers[i].GetComponent<UnityEngine.UI.Image>().color = color;
        }
    }
    void LerpLine()
    {
        // The end is checked before _timer advances. The frame that brings t to 1 or beyond draws
        // the lines in place, and a later frame removes the old front line.
        if (_timer > _delayTop)
        {
            SwitchLine = false;
            _timer = 0;
            // Removing index 0 shifts every line down one index. The former second line, already
            // scaled to _scaleMult, becomes the front line that InitPopper binds next.
            Destroy(_lines[0].gameObject);
            _lines.RemoveAt(0);
            InitPopper();
            return;
        }
        _timer += Time.deltaTime;
        // Line i reads _spawnpoints[i], so this loop relies on there being no more lines than
        // slots.
        for (int i = 0; i < _lines.Count; i++)
        {
            if (i == 0)
            {
                // The lerp starts from the line's resting slot rather than its current position,
                // so the motion stays linear in time. The x coordinate is carried over unchanged.
                _lines[i].GetComponent<RectTransform>().position = new Vector2(_lines[i].GetComponent<RectTransform>().position.x,
                    Mathf.Lerp(_spawnpoints[i].position.y, _end.position.y, _timer / _delayTop));
            }
            else
            {
                _lines[i].GetComponent<RectTransform>().position = new Vector2(_lines[i].GetComponent<RectTransform>().position.x,
                Mathf.Lerp(_spawnpoints[i].position.y, _spawnpoints[i - 1].position.y, _timer / _delayTop));
                // Only the line about to become the front grows toward _scaleMult and has its
                // poppers' opacity moved toward 1; lines further back keep their scale.
                if(i == 1)
                {
                    _lines[i].GetComponent<RectTransform>().localScale =
                    Vector3.Lerp(Vector3.one, Vector3.one * _scaleMult, _timer / _delayTop);
                    for (int j = 0; j < _lines[i].Poppers.Count; j++)
                    {
                        _lines[i].Poppers[j].ChangeOpacity(Mathf.Lerp(_lines[i].Poppers[j].Opacity, 1, _timer / _delayTop));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Checks whether every popper of the front line is popped. If so, it blocks input, adds a line
    /// at the back and starts the slide. Poppers popped in advance by PopRandomPoppers stay in
    /// _firstLinePoppers and count as done. The loop reads _activeKeys[i] for each i below the
    /// dictionary's size, which relies on the first entries of _activeKeys being exactly the
    /// dictionary's keys; both assignment methods arrange this.
    /// </summary>
    public void CheckLinePopper()
    {
        bool isFinish = true;
        // With an empty dictionary, such as after ClearEventOnLine, the loop does not run and the
        // line counts as finished.
        for (int i = 0; i < _firstLinePoppers.Count; i++)
        {
            var key = _activeKeys[i];
            _firstLinePoppers.TryGetValue(key, out var p);
            if (!p.IsPopped)
            {
                isFinish = false;
                break;
            }
        }
        if (isFinish)
        {
            // Input stays blocked until InitPopper re-enables it for the next front line, which
            // happens once the slide ends.
            InputManager.Instance.StopControl = true;
            // The new line is appended before the slide starts, so LerpLine moves it from the last
            // slot into the slot freed in front of it.
            SpawnNewLine();
            ClearEventOnLine();
        }

    }
    /// <summary>
    /// Forgets the front line's key-to-popper map and starts the slide. It removes no InputManager
    /// subscriptions; the next InitPopper calls InputManager.Instance.Reset() before it binds new
    /// ones.
    /// </summary>
    void ClearEventOnLine()
    {
        _firstLinePoppers.Clear();
        SwitchLine = true;
        if (_modeInfinite)
            GameManager.Instance.ResetDelay();
    }

    /// <summary>
    /// Fills every slot except the last, which stays free for SpawnNewLine. Example: with four
    /// spawn points, lines go to slots 0, 1 and 2, and slot 3 receives the line added when the
    /// front line is finished. Only the first line is enlarged by _scaleMult.
    /// </summary>
    void SpawnAllLines()
    {
        for (int i = 0; i < _spawnpoints.Count - 1; i++)
        {
            Vector3 spawnpoint = _spawnpoints[i].position;
            LineController line = Instantiate(_linePrefab, spawnpoint, Quaternion.identity, _container);
            if (i == 0)
                line.GetComponent<RectTransform>().localScale *= _scaleMult;
            // Each line keeps a reference back to this spawner.
            line.Spawner = this;
            _lines.Add(line);
        }
    }
    /// <summary>
    /// Places a line at the last slot and appends it to _lines. It is neither scaled nor bound to
    /// keys until it reaches the front.
    /// </summary>
    void SpawnNewLine()
    {
        Vector3 spawnpoint = _spawnpoints[_spawnpoints.Count - 1].position;
        LineController line = Instantiate(_linePrefab, spawnpoint, Quaternion.identity, _container);
        line.Spawner = this;
        _lines.Add(line);
    }
    /// <summary>
    /// Sets up the front line at Start and after each slide. It chooses ten keys, shows them on the
    /// front line's poppers, binds handlers for those keys and penalty handlers for the rest,
    /// counts the line and re-enables input. Poppers must be in _firstLinePoppers or the player
    /// maps before positive handlers are bound, because those handlers look their popper up by key.
    /// </summary>
    void InitPopper()
    {
        // Runs before any subscription is added for this line.
        InputManager.Instance.Reset();
        // selectedKeys is stored in _activeKeys without a copy, so when AssignMultiPlayerPoppers
        // clears and refills _activeKeys, it rewrites this same list.
        var (selectedKeys, restKeys) = GenerateRandomKeys(10);
        _activeKeys = selectedKeys;
        // Only read in infinite mode, where it is the number of poppers left to press; with the
        // default steps it is 3 for the first lines.
        int popCount = 3;
        if (_modeInfinite)
            popCount = GetActivePopCount();

        _isPositiv = true;
        if (_modeMulti)
        {
            AssignMultiPlayerPoppers(selectedKeys);
        }
        else
        {
            AssignSinglePlayerPoppers(selectedKeys);
        }
        // Stays empty outside infinite mode, so the loop below binds every chosen key.
        var removedPoppersIndex = new HashSet<int>();
        if (_modeInfinite)
        {
            // Pops all but popCount poppers in advance. With ten poppers and popCount 5, five are
            // popped now and their keys get penalty handlers. A popCount above the popper count
            // gives a negative count, and nothing is popped.
            removedPoppersIndex = PopRandomPoppers(_lines[0].Poppers.Count - popCount);
        }

        // Index i of _activeKeys is the key shown on popper i, so a popper popped in advance is
        // skipped here and keeps only the penalty binding added by PopRandomPoppers. In two-player
        // mode AssignMultiPlayerPoppers has already bound every key, so no timer binding is added.
        for (int i = 0; i < _activeKeys.Count; i++)
        {
            var key = _activeKeys[i];
            if (removedPoppersIndex.Contains(i))
                continue;
            // PopRandomPoppers leaves _isPositiv false, so it is set again for each key.
            _isPositiv = true;
            // When both _modeTimer and _modeInfinite are set outside two-player mode, only the
            // timer handlers are added.
            if (_modeTimer && !_modeMulti)
                GetEventInPopperTimer(key);
            else if (_modeInfinite)
                GetEventInPopperInfinite(key);
        }
        // restKeys holds every enum value that was not chosen. Outside two-player mode, each one
        // gets only its mode's penalty handler.
        _isPositiv = false;
        for (int i = 0; i < restKeys.Count; i++)
        {
            var key = restKeys[i];
            if (_modeTimer && !_modeMulti)
                GetEventInPopperTimer(key);
            else if (_modeInfinite)
                GetEventInPopperInfinite(key);
        }
        // Incremented after GetActivePopCount has read it, so the first line is planned with
        // _lineCount 0.
        _lineCount++;
        if (_modeInfinite)
            UpdateProgressionStep();

        // Re-enables the input that CheckLinePopper blocked when the previous line was finished.
        InputManager.Instance.StopControl = false;
    }
    /// <summary>
    /// Each player's positive handlers subscribe this after Popped, so it sees the new state. As
    /// soon as either player has popped all their poppers, the whole front line bursts.
    /// </summary>
    public void CheckMultiPlayerProgression()
    {
        var player1Finished = _player1Poppers.All(popper => popper.Value.IsPopped);
        var player2Finished = _player2Poppers.All(popper => popper.Value.IsPopped);

        if (player1Finished || player2Finished)
            Burst();
    }

    /// <summary>
    /// Pairs popper i of the front line with selectedKeys[i], shows that key on the popper and
    /// records the pair. Poppers beyond the number of keys are left without a key. Dictionary.Add
    /// throws on a repeated key; GenerateRandomKeys prevents this by choosing distinct keys.
    /// </summary>
    void AssignSinglePlayerPoppers(List<EInputActions> selectedKeys)
    {
        for (int i = 0; i < _lines[0].Poppers.Count; i++)
        {
            if (i >= selectedKeys.Count)
                break;
            var key = selectedKeys[i];
            var popper = _lines[0].Poppers[i];
            // Points the popper at the line it now belongs to.
            popper.LineController = _lines[0];
            popper.ChangeControlImage(key);
            _firstLinePoppers.Add(key, popper);
        }
    }
    /// <summary>
    /// Gives each player five keys from a fixed set of ten. Player 1 takes poppers 0 to 4 and
    /// player 2 takes poppers 5 to 9, so the front line needs at least ten poppers. _activeKeys is
    /// rebuilt in popper order. For each player, the five shown keys get positive handlers and that
    /// player's other five keys get penalty handlers.
    /// </summary>
    void AssignMultiPlayerPoppers(List<EInputActions> selectedKeys)
    {
        // The two sets share no key, so any key is bound for at most one player.
        List<EInputActions> keySet1 = new List<EInputActions> {
            EInputActions.A, EInputActions.Z, EInputActions.E, EInputActions.R, EInputActions.T,
            EInputActions.Q, EInputActions.S, EInputActions.D, EInputActions.F, EInputActions.G
        };

        List<EInputActions> keySet2 = new List<EInputActions> {
            EInputActions.Y, EInputActions.U, EInputActions.I, EInputActions.O, EInputActions.P,
            EInputActions.H, EInputActions.J, EInputActions.K, EInputActions.L, EInputActions.M
        };

        // Clearing the maps first keeps the previous line's entries out. _activeKeys is the list
        // InitPopper just filled.
        _player1Poppers.Clear();
        _player2Poppers.Clear();
        _activeKeys.Clear();

        var random = new System.Random();
        // Ordering by a fresh random number per element shuffles each set. Entries 0 to 4 are
        // shown on the line, and entries 5 to 9 become that player's penalty keys.
        keySet1 = keySet1.OrderBy(x => random.Next()).ToList();
        keySet2 = keySet2.OrderBy(x => random.Next()).ToList();

        // Assign shuffled keys to 5 poppers in the first line for each player
        for (int i = 0; i < 5; i++)
        {
            var key1 = keySet1[i];
            var popper1 = _lines[0].Poppers[i];
            popper1.LineController = _lines[0];
            popper1.ChangeControlImage(key1);
            _player1Poppers.Add(key1, popper1);
            // Shown keys also go into _firstLinePoppers and _activeKeys, so CheckLinePopper can
            // walk the line the same way as in single-player mode.
            _firstLinePoppers.Add(key1, popper1);
            _activeKeys.Add(key1);
        }

        for (int i = 0; i < 5; i++)
        {
            var key2 = keySet2[i];
            // Player 2's poppers start five places after player 1's.
            var popper2 = _lines[0].Poppers[i + 5];
            popper2.LineController = _lines[0];
            popper2.ChangeControlImage(key2);
            _player2Poppers.Add(key2, popper2);
            _firstLinePoppers.Add(key2, popper2);
            _activeKeys.Add(key2);
        }

        // Binding happens only after both maps are filled, because GetEventInPopperMulti reads the
        // popper from the player map while subscribing.
        _isPositiv = true;
        foreach (var key in keySet1.Take(5))
            GetEventInPopperMulti(key, 1);

        foreach (var key in keySet2.Take(5))
            GetEventInPopperMulti(key, 2);

        // A player's unshown keys affect only that player's score. Keys from the other player's
        // set match no case for this player.
        _isPositiv = false;
        foreach (var key in keySet1.Skip(5))
            GetEventInPopperMulti(key, 1);

        foreach (var key in keySet2.Skip(5))
            GetEventInPopperMulti(key, 2);
    }
    /// <summary>
    /// Pops count distinct, randomly chosen poppers of the front line and returns their indices.
    /// Each popped popper's key is read from _activeKeys at the same index and bound to UpdateLife.
    /// count must not exceed the popper count, and _activeKeys needs an entry for every chosen
    /// index.
    /// </summary>
    HashSet<int> PopRandomPoppers(int count)
    {
        List<PopperController> poppers = _lines[0].Poppers;
        List<int> indices = Enumerable.Range(0, poppers.Count).ToList();

        // Taking the first count entries of a shuffled index list gives distinct indices without
        // retries.
        ShuffleList(indices);

        var removedPoppersIndex = new HashSet<int>();
        for (int i = 0; i < count; i++)
        {
            int indexToRemove = indices[i];
            removedPoppersIndex.Add(indexToRemove);

            poppers[indexToRemove].Popped();
            // Still false when this method returns; InitPopper sets it back before binding the
            // remaining keys.
            _isPositiv = false;
            EInputActions key = _activeKeys[indexToRemove];
            GetEventInPopperInfinite(key);
        }

        return removedPoppersIndex;
    }
    int GetActivePopCount()
    {
        if (_lineCount <= 2)
            return _progressionSteps[0];
        else if (_lineCount <= 6)
            return _progressionSteps[1];
        else if (_lineCount <= 10)
            return _progressionSteps[2];
        else
            return _progressionSteps[3];
    }
    /// <summary>
    /// Fisher–Yates shuffle in place. Walking n down from the last index, element n swaps with a
    /// random k in 0..n, so each position is filled from the part not yet fixed. Lists of zero or
    /// one element are left unchanged.
    /// </summary>
    void ShuffleList<T>(List<T> list)
    {
        System.Random random = new();
        int n = list.Count;
        while (n > 1)
        {
            n--;
            int k = random.Next(n + 1);
            (list[k], list[n]) = (list[n], list[k]);
        }
    }

    /// <summary>
    /// Moves _currentStepIndex forward by one when _lineCount has reached the threshold at that
    /// index. With the defaults, count 1 sets the index to 1, count 3 sets it to 2, count 7 to 3
    /// and count 11 to 4; after that the bounds check stops it.
    /// </summary>
    void UpdateProgressionStep()
    {
        if (_currentStepIndex < _stepLines.Count && _lineCount >= _stepLines[_currentStepIndex])
        {
            _currentStepIndex++;
        }
    }
    (List<EInputActions> selected, List<EInputActions> rest) GenerateRandomKeys(int count)
    {
        // Draws count distinct values from all EInputActions values and returns every other value
        // as the rest, so an enum of N values yields N - count rest keys. The enum must hold at
        // least count values, or the loop below never ends.
        var availableKeys = Enum.GetValues(typeof(EInputActions)).Cast<EInputActions>().ToList();

        var selectedKeys = new List<EInputActions>();
        var random = new System.Random();

        // A draw that repeats an already chosen key is discarded, so filling the last places may
        // take several tries.
        while (selectedKeys.Count < count)
        {
            int randomIndex = random.Next(availableKeys.Count);
            var key = availableKeys[randomIndex];

            if (!selectedKeys.Contains(key))
                selectedKeys.Add(key);
        }

        // Except keeps the enum order of availableKeys for the rest.
        var restKeys = availableKeys.Except(selectedKeys).ToList();

        return (selectedKeys, restKeys);
    }
    /// <summary>
    /// Subscribes handlers for one key on behalf of one player. With _isPositiv true, the key pops
    /// that player's popper, updates that player's score and then checks whether the line is done.
    /// With it false, the key only calls that player's malus score update. A key outside the
    /// player's set, or a player other than 1 or 2, matches no case and nothing is bound.
    /// </summary>
    void GetEventInPopperMulti(EInputActions value, int player)
    {
        if (player == 1)
        {
            switch (value)
            {
                case EInputActions.A:
                    if (_isPositiv)
                    {
                        // The popper is fetched from the map at subscription time, so the handler
                        // stays tied to that popper instance after the map is cleared. A key
                        // missing from the map would throw here.
                        InputManager.Instance.APressed += _player1Poppers[EInputActions.A].Popped;
                        InputManager.Instance.APressed += GameManager.Instance.UpdateScoreJ1;
                        // Subscribed last so it runs after Popped and the score update, because an
                        // event's handlers are invoked in subscription order.
                        InputManager.Instance.APressed += CheckMultiPlayerProgression;
                    }
                    else
                        InputManager.Instance.APressed += GameManager.Instance.UpdateMalusScoreJ1;
                    break;

                case EInputActions.Z:
                    if (_isPositiv)
                    {
                        InputManager.Instance.ZPressed += _player1Poppers[EInputActions.Z].Popped;
                        InputManager.Instance.ZPressed += GameManager.Instance.UpdateScoreJ1;
                        InputManager.Instance.ZPressed += CheckMultiPlayerProgression;
                    }
                    else
                        InputManager.Instance.ZPressed += GameManager.Instance.UpdateMalusScoreJ1;
                    break;

                case EInputActions.E:
                    if (_isPositiv)
                    {
                        InputManager.Instance.EPressed += _player1Poppers[EInputActions.E].Popped;
                        InputManager.Instance.EPressed += GameManager.Instance.UpdateScoreJ1;
                        InputManager.Instance.EPressed += CheckMultiPlayerProgression;
                    }
                    else
                        InputManager.Instance.EPressed += GameManager.Instance.UpdateMalusScoreJ1;
                    break;

                case EInputActions.R:
                    if (_isPositiv)
                    {
                        InputManager.Instance.RPressed += _player1Poppers[EInputActions.R].Popped;
                        InputManager.Instance.RPressed += GameManager.Instance.UpdateScoreJ1;
                        InputManager.Instance.RPressed += CheckMultiPlayerProgression;
                    }
                    else
                        InputManager.Instance.RPressed += GameManager.Instance.UpdateMalusScoreJ1;
                    break;

                case EInputActions.T:
                    if (_isPositiv)
                    {
                        InputManager.Instance.TPressed += _player1Poppers[EInputActions.T].Popped;
                        InputManager.Instance.TPressed += GameManager.Instance.UpdateScoreJ1;
                        InputManager.Instance.TPressed += CheckMultiPlayerProgression;
                    }
                    else
                        InputManager.Instance.TPressed += GameManager.Instance.UpdateMalusScoreJ1;
                    break;

                // Q to G follow the same pattern as A to T, covering the rest of player 1's ten
                // keys.
                case EInputActions.Q:
                    if (_isPositiv)
                    {
                        InputManager.Instance.QPressed += _player1Poppers[EInputActions.Q].Popped;
                        InputManager.Instance.QPressed += GameManager.Instance.UpdateScoreJ1;
                        InputManager.Instance.QPressed += CheckMultiPlayerProgression;
                    }
                    else
                        InputManager.Instance.QPressed += GameManager.Instance.UpdateMalusScoreJ1;
                    break;

                case EInputActions.S:
                    if (_isPositiv)
                    {
                        InputManager.Instance.SPressed += _player1Poppers[EInputActions.S].Popped;
                        InputManager.Instance.SPressed += GameManager.Instance.UpdateScoreJ1;
                        InputManager.Instance.SPressed += CheckMultiPlayerProgression;
                    }
                    else
                        InputManager.Instance.SPressed += GameManager.Instance.UpdateMalusScoreJ1;
                    break;

                case EInputActions.D:
                    if (_isPositiv)
                    {
                        InputManager.Instance.DPressed += _player1Poppers[EInputActions.D].Popped;
                        InputManager.Instance.DPressed += GameManager.Instance.UpdateScoreJ1;
                        InputManager.Instance.DPressed += CheckMultiPlayerProgression;
                    }
                    else
                        InputManager.Instance.DPressed += GameManager.Instance.UpdateMalusScoreJ1;
                    break;

                case EInputActions.F:
                    if (_isPositiv)
                    {
                        InputManager.Instance.FPressed += _player1Poppers[EInputActions.F].Popped;
                        InputManager.Instance.FPressed += GameManager.Instance.UpdateScoreJ1;
                        InputManager.Instance.FPressed += CheckMultiPlayerProgression;
                    }
                    else
                        InputManager.Instance.FPressed += GameManager.Instance.UpdateMalusScoreJ1;
                    break;

                case EInputActions.G:
                    if (_isPositiv)
                    {
                        InputManager.Instance.GPressed += _player1Poppers[EInputActions.G].Popped;
                        InputManager.Instance.GPressed += GameManager.Instance.UpdateScoreJ1;
                        InputManager.Instance.GPressed += CheckMultiPlayerProgression;
                    }
                    else
                        InputManager.Instance.GPressed += GameManager.Instance.UpdateMalusScoreJ1;
                    break;
            }
        }

        else if (player == 2)
        {
            // These cases cover exactly player 2's key set and use player 2's map and score
            // methods.
            switch (value)
            {
                case EInputActions.Y:
                    if (_isPositiv)
                    {
                        InputManager.Instance.YPressed += _player2Poppers[EInputActions.Y].Popped;
                        InputManager.Instance.YPressed += GameManager.Instance.UpdateScoreJ2;
                        InputManager.Instance.YPressed += CheckMultiPlayerProgression;
                    }
                    else
                        InputManager.Instance.YPressed += GameManager.Instance.UpdateMalusScoreJ2;
                    break;

                case EInputActions.U:
                    if (_isPositiv)
                    {
                        InputManager.Instance.UPressed += _player2Poppers[EInputActions.U].Popped;
                        InputManager.Instance.UPressed += GameManager.Instance.UpdateScoreJ2;
                        InputManager.Instance.UPressed += CheckMultiPlayerProgression;
                    }
                    else
                        InputManager.Instance.UPressed += GameManager.Instance.UpdateMalusScoreJ2;
                    break;

                case EInputActions.I:
                    if (_isPositiv)
                    {
                        InputManager.Instance.IPressed += _player2Poppers[EInputActions.I].Popped;
                        InputManager.Instance.IPressed += GameManager.Instance.UpdateScoreJ2;
                        InputManager.Instance.IPressed += CheckMultiPlayerProgression;
                    }
                    else
                        InputManager.Instance.IPressed += GameManager.Instance.UpdateMalusScoreJ2;
                    break;

                case EInputActions.O:
                    if (_isPositiv)
                    {
                        InputManager.Instance.OPressed += _player2Poppers[EInputActions.O].Popped;
                        InputManager.Instance.OPressed += GameManager.Instance.UpdateScoreJ2;
                        InputManager.Instance.OPressed += CheckMultiPlayerProgression;
                    }
                    else
                        InputManager.Instance.OPressed += GameManager.Instance.UpdateMalusScoreJ2;
                    break;

                case EInputActions.P:
                    if (_isPositiv)
                    {
                        InputManager.Instance.PPressed += _player2Poppers[EInputActions.P].Popped;
                        InputManager.Instance.PPressed += GameManager.Instance.UpdateScoreJ2;
                        InputManager.Instance.PPressed += CheckMultiPlayerProgression;
                    }
                    else
                        InputManager.Instance.PPressed += GameManager.Instance.UpdateMalusScoreJ2;
                    break;

                case EInputActions.H:
                    if (_isPositiv)
                    {
                        InputManager.Instance.HPressed += _player2Poppers[EInputActions.H].Popped;
                        InputManager.Instance.HPressed += GameManager.Instance.UpdateScoreJ2;
                        InputManager.Instance.HPressed += CheckMultiPlayerProgression;
                    }
                    else
                        InputManager.Instance.HPressed += GameManager.Instance.UpdateMalusScoreJ2;
                    break;

                case EInputActions.J:
                    if (_isPositiv)
                    {
                        InputManager.Instance.JPressed += _player2Poppers[EInputActions.J].Popped;
                        InputManager.Instance.JPressed += GameManager.Instance.UpdateScoreJ2;
                        InputManager.Instance.JPressed += CheckMultiPlayerProgression;
                    }
                    else
                        InputManager.Instance.JPressed += GameManager.Instance.UpdateMalusScoreJ2;
                    break;

                case EInputActions.K:
                    if (_isPositiv)
                    {
                        InputManager.Instance.KPressed += _player2Poppers[EInputActions.K].Popped;
                        InputManager.Instance.KPressed += GameManager.Instance.UpdateScoreJ2;
                        InputManager.Instance.KPressed += CheckMultiPlayerProgression;
                    }
                    else
                        InputManager.Instance.KPressed += GameManager.Instance.UpdateMalusScoreJ2;
                    break;

                case EInputActions.L:
                    if (_isPositiv)
                    {
                        InputManager.Instance.LPressed += _player2Poppers[EInputActions.L].Popped;
                        InputManager.Instance.LPressed += GameManager.Instance.UpdateScoreJ2;
                        InputManager.Instance.LPressed += CheckMultiPlayerProgression;
                    }
                    else
                        InputManager.Instance.LPressed += GameManager.Instance.UpdateMalusScoreJ2;
                    break;

                case EInputActions.M:
                    if (_isPositiv)
                    {
                        InputManager.Instance.MPressed += _player2Poppers[EInputActions.M].Popped;
                        InputManager.Instance.MPressed += GameManager.Instance.UpdateScoreJ2;
                        InputManager.Instance.MPressed += CheckMultiPlayerProgression;
                    }
                    else
                        InputManager.Instance.MPressed += GameManager.Instance.UpdateMalusScoreJ2;
                    break;
            }
        }
    }
    /// <summary>
    /// Binds one key in infinite mode. A shown key pops its popper from _firstLinePoppers, then
    /// calls UpdateBurst and then UpdateScore. Any other key, including the key of a popper popped
    /// in advance, calls UpdateLife. Enum values without a case bind nothing.
    /// </summary>
    void GetEventInPopperInfinite(EInputActions value)
    {
        switch (value)
        {
            case EInputActions.A:
                if (_isPositiv)
                {
                    // The lookup throws if the key was not first added by one of the assignment
                    // methods.
                    InputManager.Instance.APressed += _firstLinePoppers[EInputActions.A].Popped;
                    InputManager.Instance.APressed += GameManager.Instance.UpdateBurst;
                    InputManager.Instance.APressed += GameManager.Instance.UpdateScore;
                }
                else
                    InputManager.Instance.APressed += GameManager.Instance.UpdateLife;
                break;

            case EInputActions.Z:
                if (_isPositiv)
                {
                    InputManager.Instance.ZPressed += _firstLinePoppers[EInputActions.Z].Popped;
                    InputManager.Instance.ZPressed += GameManager.Instance.UpdateBurst;
                    InputManager.Instance.ZPressed += GameManager.Instance.UpdateScore;
                }
                else
                    InputManager.Instance.ZPressed += GameManager.Instance.UpdateLife;
                break;

            case EInputActions.E:
                if (_isPositiv)
                {
                    InputManager.Instance.EPressed += _firstLinePoppers[EInputActions.E].Popped;
                    InputManager.Instance.EPressed += GameManager.Instance.UpdateBurst;
                    InputManager.Instance.EPressed += GameManager.Instance.UpdateScore;
                }
                else
                    InputManager.Instance.EPressed += GameManager.Instance.UpdateLife;
                break;

            case EInputActions.R:
                if (_isPositiv)
                {
                    InputManager.Instance.RPressed += _firstLinePoppers[EInputActions.R].Popped;
                    InputManager.Instance.RPressed += GameManager.Instance.UpdateBurst;
                    InputManager.Instance.RPressed += GameManager.Instance.UpdateScore;
                }
                else
                    InputManager.Instance.RPressed += GameManager.Instance.UpdateLife;
                break;

            case EInputActions.T:
                if (_isPositiv)
                {
                    InputManager.Instance.TPressed += _firstLinePoppers[EInputActions.T].Popped;
                    InputManager.Instance.TPressed += GameManager.Instance.UpdateBurst;
                    InputManager.Instance.TPressed += GameManager.Instance.UpdateScore;
                }
                else
                    InputManager.Instance.TPressed += GameManager.Instance.UpdateLife;
                break;

            case EInputActions.Y:
                if (_isPositiv)
                {
                    InputManager.Instance.YPressed += _firstLinePoppers[EInputActions.Y].Popped;
                    InputManager.Instance.YPressed += GameManager.Instance.UpdateBurst;
                    InputManager.Instance.YPressed += GameManager.Instance.UpdateScore;
                }
                else
                    InputManager.Instance.YPressed += GameManager.Instance.UpdateLife;
                break;

            case EInputActions.U:
                if (_isPositiv)
                {
                    InputManager.Instance.UPressed += _firstLinePoppers[EInputActions.U].Popped;
                    InputManager.Instance.UPressed += GameManager.Instance.UpdateBurst;
                    InputManager.Instance.UPressed += GameManager.Instance.UpdateScore;
                }
                else
                    InputManager.Instance.UPressed += GameManager.Instance.UpdateLife;
                break;

            case EInputActions.I:
                if (_isPositiv)
                {
                    InputManager.Instance.IPressed += _firstLinePoppers[EInputActions.I].Popped;
                    InputManager.Instance.IPressed += GameManager.Instance.UpdateBurst;
                    InputManager.Instance.IPressed += GameManager.Instance.UpdateScore;
                }
                else
                    InputManager.Instance.IPressed += GameManager.Instance.UpdateLife;
                break;

            case EInputActions.O:
                if (_isPositiv)
                {
                    InputManager.Instance.OPressed += _firstLinePoppers[EInputActions.O].Popped;
                    InputManager.Instance.OPressed += GameManager.Instance.UpdateBurst;
                    InputManager.Instance.OPressed += GameManager.Instance.UpdateScore;
                }
                else
                    InputManager.Instance.OPressed += GameManager.Instance.UpdateLife;
                break;

            case EInputActions.P:
                if (_isPositiv)
                {
                    InputManager.Instance.PPressed += _firstLinePoppers[EInputActions.P].Popped;
                    InputManager.Instance.PPressed += GameManager.Instance.UpdateBurst;
                    InputManager.Instance.PPressed += GameManager.Instance.UpdateScore;
                }
                else
                    InputManager.Instance.PPressed += GameManager.Instance.UpdateLife;
                break;

            case EInputActions.Q:
                if (_isPositiv)
                {
                    InputManager.Instance.QPressed += _firstLinePoppers[EInputActions.Q].Popped;
                    InputManager.Instance.QPressed += GameManager.Instance.UpdateBurst;
                    InputManager.Instance.QPressed += GameManager.Instance.UpdateScore;
                }
                else
                    InputManager.Instance.QPressed += GameManager.Instance.UpdateLife;
                break;

            case EInputActions.S:
                if (_isPositiv)
                {
                    InputManager.Instance.SPressed += _firstLinePoppers[EInputActions.S].Popped;
                    InputManager.Instance.SPressed += GameManager.Instance.UpdateBurst;
                    InputManager.Instance.SPressed += GameManager.Instance.UpdateScore;
                }
                else
                    InputManager.Instance.SPressed += GameManager.Instance.UpdateLife;
                break;

            case EInputActions.D:
                if (_isPositiv)
                {
                    InputManager.Instance.DPressed += _firstLinePoppers[EInputActions.D].Popped;
                    InputManager.Instance.DPressed += GameManager.Instance.UpdateBurst;
                    InputManager.Instance.DPressed += GameManager.Instance.UpdateScore;
                }
                else
                    InputManager.Instance.DPressed += GameManager.Instance.UpdateLife;
                break;

            case EInputActions.F:
                if (_isPositiv)
                {
                    InputManager.Instance.FPressed += _firstLinePoppers[EInputActions.F].Popped;
                    InputManager.Instance.FPressed += GameManager.Instance.UpdateBurst;
                    InputManager.Instance.FPressed += GameManager.Instance.UpdateScore;
                }
                else
                    InputManager.Instance.FPressed += GameManager.Instance.UpdateLife;
                break;

            case EInputActions.G:
                if (_isPositiv)
                {
                    InputManager.Instance.GPressed += _firstLinePoppers[EInputActions.G].Popped;
                    InputManager.Instance.GPressed += GameManager.Instance.UpdateBurst;
                    InputManager.Instance.GPressed += GameManager.Instance.UpdateScore;
                }
                else
                    InputManager.Instance.GPressed += GameManager.Instance.UpdateLife;
                break;

            // UpdateBurst is subscribed for every pressable key in this mode, so each correct
            // press calls it once.
            case EInputActions.H:
                if (_isPositiv)
                {
                    InputManager.Instance.HPressed += _firstLinePoppers[EInputActions.H].Popped;
                    InputManager.Instance.HPressed += GameManager.Instance.UpdateBurst;
                    InputManager.Instance.HPressed += GameManager.Instance.UpdateScore;
                }
                else
                    InputManager.Instance.HPressed += GameManager.Instance.UpdateLife;
                break;

            case EInputActions.J:
                if (_isPositiv)
                {
                    InputManager.Instance.JPressed += _firstLinePoppers[EInputActions.J].Popped;
                    InputManager.Instance.JPressed += GameManager.Instance.UpdateBurst;
                    InputManager.Instance.JPressed += GameManager.Instance.UpdateScore;
                }
                else
                    InputManager.Instance.JPressed += GameManager.Instance.UpdateLife;
                break;

            case EInputActions.K:
                if (_isPositiv)
                {
                    InputManager.Instance.KPressed += _firstLinePoppers[EInputActions.K].Popped;
                    InputManager.Instance.KPressed += GameManager.Instance.UpdateBurst;
                    InputManager.Instance.KPressed += GameManager.Instance.UpdateScore;
                }
                else
                    InputManager.Instance.KPressed += GameManager.Instance.UpdateLife;
                break;

            case EInputActions.L:
                if (_isPositiv)
                {
                    InputManager.Instance.LPressed += _firstLinePoppers[EInputActions.L].Popped;
                    InputManager.Instance.LPressed += GameManager.Instance.UpdateBurst;
                    InputManager.Instance.LPressed += GameManager.Instance.UpdateScore;
                }
                else
                    InputManager.Instance.LPressed += GameManager.Instance.UpdateLife;
                break;

            case EInputActions.M:
                if (_isPositiv)
                {
                    InputManager.Instance.MPressed += _firstLinePoppers[EInputActions.M].Popped;
                    InputManager.Instance.MPressed += GameManager.Instance.UpdateBurst;
                    InputManager.Instance.MPressed += GameManager.Instance.UpdateScore;
                }
                else
                    InputManager.Instance.MPressed += GameManager.Instance.UpdateLife;
                break;
        }
    }
    /// <summary>
    /// Binds one key in timer mode. A shown key pops its popper and calls UpdateScore; any other
    /// key calls UpdateMalusScore. Compared with the infinite version there is no UpdateBurst call,
    /// and no handler here checks whether the line is finished.
    /// </summary>
    void GetEventInPopperTimer(EInputActions value)
    {
        switch (value)
        {
            case EInputActions.A:
                if (_isPositiv)
                {
                    // The handler binds to the popper found now, so later changes to
                    // _firstLinePoppers do not retarget it.
                    InputManager.Instance.APressed += _firstLinePoppers[EInputActions.A].Popped;
                    InputManager.Instance.APressed += GameManager.Instance.UpdateScore;
                }
                else
                    InputManager.Instance.APressed += GameManager.Instance.UpdateMalusScore;
                break;

            case EInputActions.Z:
                if (_isPositiv)
                {
                    InputManager.Instance.ZPressed += _firstLinePoppers[EInputActions.Z].Popped;
                    InputManager.Instance.ZPressed += GameManager.Instance.UpdateScore;
                }
                else
                    InputManager.Instance.ZPressed += GameManager.Instance.UpdateMalusScore;
                break;

            case EInputActions.E:
                if (_isPositiv)
                {
                    InputManager.Instance.EPressed += _firstLinePoppers[EInputActions.E].Popped;
                    InputManager.Instance.EPressed += GameManager.Instance.UpdateScore;
                }
                else
                    InputManager.Instance.EPressed += GameManager.Instance.UpdateMalusScore;
                break;

            case EInputActions.R:
                if (_isPositiv)
                {
                    InputManager.Instance.RPressed += _firstLinePoppers[EInputActions.R].Popped;
                    InputManager.Instance.RPressed += GameManager.Instance.UpdateScore;
                }
                else
                    InputManager.Instance.RPressed += GameManager.Instance.UpdateMalusScore;
                break;

            case EInputActions.T:
                if (_isPositiv)
                {
                    InputManager.Instance.TPressed += _firstLinePoppers[EInputActions.T].Popped;
                    InputManager.Instance.TPressed += GameManager.Instance.UpdateScore;
                }
                else
                    InputManager.Instance.TPressed += GameManager.Instance.UpdateMalusScore;
                break;

            case EInputActions.Y:
                if (_isPositiv)
                {
                    InputManager.Instance.YPressed += _firstLinePoppers[EInputActions.Y].Popped;
                    InputManager.Instance.YPressed += GameManager.Instance.UpdateScore;
                }
                else
                    InputManager.Instance.YPressed += GameManager.Instance.UpdateMalusScore;
                break;

            case EInputActions.U:
                if (_isPositiv)
                {
                    InputManager.Instance.UPressed += _firstLinePoppers[EInputActions.U].Popped;
                    InputManager.Instance.UPressed += GameManager.Instance.UpdateScore;
                }
                else
                    InputManager.Instance.UPressed += GameManager.Instance.UpdateMalusScore;
                break;

            case EInputActions.I:
                if (_isPositiv)
                {
                    InputManager.Instance.IPressed += _firstLinePoppers[EInputActions.I].Popped;
                    InputManager.Instance.IPressed += GameManager.Instance.UpdateScore;
                }
                else
                    InputManager.Instance.IPressed += GameManager.Instance.UpdateMalusScore;
                break;

            case EInputActions.O:
                if (_isPositiv)
                {
                    InputManager.Instance.OPressed += _firstLinePoppers[EInputActions.O].Popped;
                    InputManager.Instance.OPressed += GameManager.Instance.UpdateScore;
                }
                else
                    InputManager.Instance.OPressed += GameManager.Instance.UpdateMalusScore;
                break;

            case EInputActions.P:
                if (_isPositiv)
                {
                    InputManager.Instance.PPressed += _firstLinePoppers[EInputActions.P].Popped;
                    InputManager.Instance.PPressed += GameManager.Instance.UpdateScore;
                }
                else
                    InputManager.Instance.PPressed += GameManager.Instance.UpdateMalusScore;
                break;

            case EInputActions.Q:
                if (_isPositiv)
                {
                    InputManager.Instance.QPressed += _firstLinePoppers[EInputActions.Q].Popped;
                    InputManager.Instance.QPressed += GameManager.Instance.UpdateScore;
                }
                else
                    InputManager.Instance.QPressed += GameManager.Instance.UpdateMalusScore;
                break;

            case EInputActions.S:
                if (_isPositiv)
                {
                    InputManager.Instance.SPressed += _firstLinePoppers[EInputActions.S].Popped;
                    InputManager.Instance.SPressed += GameManager.Instance.UpdateScore;
                }
                else
                    InputManager.Instance.SPressed += GameManager.Instance.UpdateMalusScore;
                break;

            case EInputActions.D:
                if (_isPositiv)
                {
                    InputManager.Instance.DPressed += _firstLinePoppers[EInputActions.D].Popped;
                    InputManager.Instance.DPressed += GameManager.Instance.UpdateScore;
                }
                else
                    InputManager.Instance.DPressed += GameManager.Instance.UpdateMalusScore;
                break;

            case EInputActions.F:
                if (_isPositiv)
                {
                    InputManager.Instance.FPressed += _firstLinePoppers[EInputActions.F].Popped;
                    InputManager.Instance.FPressed += GameManager.Instance.UpdateScore;
                }
                else
                    InputManager.Instance.FPressed += GameManager.Instance.UpdateMalusScore;
                break;

            case EInputActions.G:
                if (_isPositiv)
                {
                    InputManager.Instance.GPressed += _firstLinePoppers[EInputActions.G].Popped;
                    InputManager.Instance.GPressed += GameManager.Instance.UpdateScore;
                }
                else
                    InputManager.Instance.GPressed += GameManager.Instance.UpdateMalusScore;
                break;

            case EInputActions.H:
                if (_isPositiv)
                {
                    InputManager.Instance.HPressed += _firstLinePoppers[EInputActions.H].Popped;
                    InputManager.Instance.HPressed += GameManager.Instance.UpdateScore;
                }
                else
                    InputManager.Instance.HPressed += GameManager.Instance.UpdateMalusScore;
                break;

            case EInputActions.J:
                if (_isPositiv)
                {
                    InputManager.Instance.JPressed += _firstLinePoppers[EInputActions.J].Popped;
                    InputManager.Instance.JPressed += GameManager.Instance.UpdateScore;
                }
                else
                    InputManager.Instance.JPressed += GameManager.Instance.UpdateMalusScore;
                break;

            case EInputActions.K:
                if (_isPositiv)
                {
                    InputManager.Instance.KPressed += _firstLinePoppers[EInputActions.K].Popped;
                    InputManager.Instance.KPressed += GameManager.Instance.UpdateScore;
                }
                else
                    InputManager.Instance.KPressed += GameManager.Instance.UpdateMalusScore;
                break;

            case EInputActions.L:
                if (_isPositiv)
                {
                    InputManager.Instance.LPressed += _firstLinePoppers[EInputActions.L].Popped;
                    InputManager.Instance.LPressed += GameManager.Instance.UpdateScore;
                }
                else
                    InputManager.Instance.LPressed += GameManager.Instance.UpdateMalusScore;
                break;

            // M is the last case, and the switch has no default branch, so values outside these
            // twenty letters add no subscription.
            case EInputActions.M:
                if (_isPositiv)
                {
                    InputManager.Instance.MPressed += _firstLinePoppers[EInputActions.M].Popped;
                    InputManager.Instance.MPressed += GameManager.Instance.UpdateScore;
                }
                else
                    InputManager.Instance.MPressed += GameManager.Instance.UpdateMalusScore;
                break;
        }
    }



}
