// Stand-in for the maker's framework (MT): a small named-state machine. A state change requested
// through NextState takes effect on the next Update.
namespace MT
{
    // The parameter type of the game's mode callbacks.
    public class LiteFSMState
    {
    }

    public class LiteFSM
    {
        public string NextState { get; set; }
        public string CurrentState { get; private set; }

        public void Update(float dt)
        {
            if (!string.IsNullOrEmpty(NextState)) CurrentState = NextState;
        }
    }
}
