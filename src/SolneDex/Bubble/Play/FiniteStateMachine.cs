/*
 * Holds states by name and, when a state is triggered, runs that state's OnEnter action if one is
 * set. No current state is kept, so triggering the same name twice runs OnEnter twice.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Named states; triggering a state runs its OnEnter.
    /// </summary>
    public class FiniteStateMachine
    {
        public class State
        {
            public Action OnEnter { get; set; }
        }

        private readonly string _name;
        private readonly Dictionary<string, State> _states = new Dictionary<string, State>();

        public FiniteStateMachine(string name)
        {
            _name = name;
        }

        public State AddEmptyState(string stateName)
        {
            var state = new State();
            // Dictionary.Add throws on a duplicate, so each state name can be added only once.
            _states.Add(stateName, state);
            return state;
        }

        public void TriggerState(string stateName)
        {
            State state;
            // A null or unknown name only logs an error that carries the machine's name.
            if (stateName == null || !_states.TryGetValue(stateName, out state))
            {
                Debug.LogError(_name + ": no state " + stateName);
                return;
            }
            if (state.OnEnter != null)
            {
                state.OnEnter();
            }
        }
    }
}
