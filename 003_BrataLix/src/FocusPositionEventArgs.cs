using System;

namespace BrataLix
{
    /// <summary>
    /// XVC-2000 Only
    /// When the "SetFocusPositionInSteps" method is called, this event will be raised, while the lens is moving to it's new position.
    /// You should not start a weld until you receive this event with a state of FocusPositionState.NotMoving
    /// </summary>
    public class FocusPositionEventArgs : EventArgs
    {
        /// <summary>
        /// Both fields are set only from inside this type's construction, since the properties
        /// expose getters alone.
        /// </summary>
        private FocusControllerState _state;
        private Int32 _position;

        internal FocusPositionEventArgs(WeldSDK.FocusPositionEventArgs args)
        {
            _position = args.Position;
            _state = (FocusControllerState)args.State;
        }

        /// <summary>
        /// The position of the focus group in steps.
        /// </summary>
        public Int32 Position
        {
            // The position is given in motor steps, not in a physical distance unit.
            get { return _position; }
        }

        /// <summary>
        /// Whether the focus group is moving or not.
        /// </summary>
        public FocusControllerState State
        {
            get { return _state; }
        }

    }
}
