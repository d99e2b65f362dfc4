// Stand-in for the maker's framework (MT): a small named-state machine. A state change requested
// through NextState takes effect on the next Update: exit the old state, enter the new one, then
// update it.
using System;
using System.Collections.Generic;

namespace MT
{
    public class LiteFSMState
    {
        public string Name { get; private set; }
        public float StateTime { get; internal set; }   // seconds spent in this state since it was entered

        internal Action<LiteFSMState> onEnter, onUpdate, onExit;

        internal LiteFSMState(string name)
        {
            Name = name;
        }
    }

    public class LiteFSM
    {
        readonly Dictionary<string, LiteFSMState> mStates = new Dictionary<string, LiteFSMState>();
        LiteFSMState mCurrent;

        public string NextState { get; set; }
        public string CurrentState { get { return mCurrent != null ? mCurrent.Name : null; } }

        public void AddState(string name, Action<LiteFSMState> onEnter = null,
            Action<LiteFSMState> onUpdate = null, Action<LiteFSMState> onExit = null)
        {
            LiteFSMState state = new LiteFSMState(name);
            state.onEnter = onEnter;
            state.onUpdate = onUpdate;
            state.onExit = onExit;
            mStates[name] = state;
        }

        public void Update(float dt)
        {
            if (!string.IsNullOrEmpty(NextState) && NextState != CurrentState)
            {
                // An unregistered name still becomes the current state, with no callbacks.
                LiteFSMState next;
                if (!mStates.TryGetValue(NextState, out next))
                {
                    next = new LiteFSMState(NextState);
                    mStates[NextState] = next;
                }
                if (mCurrent != null && mCurrent.onExit != null)
                    mCurrent.onExit(mCurrent);
                mCurrent = next;
                mCurrent.StateTime = 0f;
                if (mCurrent.onEnter != null)
                    mCurrent.onEnter(mCurrent);
            }
            if (mCurrent == null)
                return;
            mCurrent.StateTime += dt;
            if (mCurrent.onUpdate != null)
                mCurrent.onUpdate(mCurrent);
        }
    }
}
