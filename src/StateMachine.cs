/*
 * Keeps a set of States, each with a name and optional init, update and finish delegates, and runs
 * one current state at a time. Each state gets an integer code from its creation order, starting
 * at 0. SetState switches states by calling the old state's finish and then the new state's init.
 * Update runs the current state's update delegate each time the owner calls it.
 */
using System.Collections.Generic;
using UnityEngine;

public class StateMachine
{
	bool _debugMode;
	protected string _nextStateName;
	protected States _currentState;
	bool _changeState;
	/// <summary>
	/// Keyed by state name, so names are unique. A new state's code is the count of states before
	/// it, and nothing is ever removed, so codes stay 0, 1, 2 and so on.
	/// </summary>
	protected Dictionary<string, States> _stateList = new Dictionary<string, States>();

	public StateMachine()
	{
		_debugMode = false;
		_changeState = false;
		_nextStateName = "none";
	}

	public bool debugMode
	{
		get
		{
			return _debugMode;
		}
		set
		{
			_debugMode = value;
		}
	}

	public States currentState
	{
		get
		{
			return _currentState;
		}
	}

	public States GetState(string _name)
	{
		// Throws KeyNotFoundException for an unknown name, whereas GetState(int) returns null when
		// nothing matches.
		return _stateList[_name];
	}

	public States GetState(int _code)
	{
		// Searches every state in turn and returns the first one with a matching code.
		foreach (KeyValuePair<string, States> state in _stateList)
		{
			if (state.Value.code == _code)
				return state.Value;
		}
		return null;
	}

	public States CreateState(string _name)
	{
		// A duplicate name returns the existing state as it is, and its delegates are left
		// unchanged.
		if (_stateList.ContainsKey(_name) == true)
		{
			return _stateList[_name];
		}
		States _state = new States(_name, _stateList.Count);
		_stateList.Add(_name, _state);
		// Only through this overload, the very first state created becomes current at once, and
		// its init is not run. The delegate overload never sets the current state.
		if (_stateList.Count == 1)
		{
			_currentState = _state;
		}
		return _state;
	}

	public void UpdateStub()
    {

    }

	public int CreateState( string _name
							, StateMachineDelegate _initFnc
							, StateMachineDelegate _updateFnc
							, StateMachineDelegate _finishFnc)
	{
		// Here a duplicate name is an error: it is logged and -1 is returned instead of a code.
		if (_stateList.ContainsKey(_name) == true)
        {
            Debug.LogError("State \"" + _name + "\" Already exist.");
            return -1;
		}
		States _state = new States(_name, _stateList.Count);
		_state.init = _initFnc;
		_state.update = _updateFnc;
		_state.finish = _finishFnc;
		_stateList.Add(_name, _state);
		return _state.code;
	}

	public void ChangeState(string _name)
	{
		SetState(_name);
	}

	public void SetState(string _name)
	{
        // An unknown name is ignored with no log.
        if (_stateList.ContainsKey(_name))
        {
            // Switching to the state that is already current does nothing, so its finish and init
            // are not run again.
            if (_currentState == null || _currentState.name != _name)
            {
                if (_debugMode)
                {
                    UnityEngine.Debug.Log("Change State: " + (_currentState != null ? _currentState.name : "None") + "->" + _name);
                }
                // Do not call finish on init.
                if (_currentState != null && _currentState.finish != null)
                {
                    _currentState.finish();
                }
                States _state = _stateList[_name];
                if (_state.init != null)
                {
                    _state.init();
                }
                // Assigned only after init, so during the new state's init, currentState still
                // returns the previous state.
                _currentState = _state;
            }
        }
	}

	public void Update()
	{
		if (_currentState != null && _currentState.update != null)
        {
            _currentState.update();
        }
	}

	public void LateUpdate()
	{
		if (_changeState == true)
		{
			SetState(_nextStateName);
			_changeState = false;
		}
	}
}

/// <summary>
/// Holds a state's name, its fixed code and three public delegates that StateMachine calls on entry
/// (init), on each Update (update) and on exit (finish). Any of the three may be null.
/// </summary>
public class States
{
	string _name;
	int _code = -1;
	public StateMachineDelegate init;
	public StateMachineDelegate update;
	public StateMachineDelegate finish;

	public States(string _name, int _code)
	{
		this._name = _name;
		this._code = _code;
	}

	public string name
	{
		get
		{
			return _name;
		}
	}

	public int code
	{
		get
		{
			return _code;
		}
	}
}
