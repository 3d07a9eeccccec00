/*
 * Wraps a native template-matching parameter block, holding the action to perform and the matching
 * threshold. Both properties cast the inherited _mvParams pointer to the template-match native
 * struct and forward to TemplateMatching. With no block attached, setters do nothing and getters
 * return None and 1.
 */
using System;
using System.Runtime.ExceptionServices;

namespace BrataLix.MV
{
    /// <summary>
    /// Adds no state of its own; all values live in the native block addressed by _mvParams.
    /// </summary>
    public class TemplMatchParameters : MVParameters
    {
        /// <summary>
        /// Constructor wrapping an existing MVParameters object
        /// </summary>
        /// <param name="mvParams">Pointer to MVParameters</param>
        public unsafe TemplMatchParameters(MachineVisionLib.CMVParameters* mvParams)
            : base(mvParams) { }

        /// <summary>
        /// Constructs internal MVParameters object and assigns it to this object
        /// </summary>
        public unsafe TemplMatchParameters()
            : base() { }


        /// <summary>
        /// Gets/Sets the action: None, Learn, Process
        /// </summary>
        public virtual unsafe MVAction Action
        {
            // Maps the managed action onto the native enum one to one. Any value outside None,
            // Learn and Process is stored as None.
            set
            {
                if (_mvParams != null)
                {
                    MachineVisionLib.MVAction mvAction;

                    switch (value)
                    {
                        case MVAction.None:
                            mvAction = MachineVisionLib.MVAction.MV_ACTION_NONE;
                            break;
                        case MVAction.Learn:
                            mvAction = MachineVisionLib.MVAction.MV_ACTION_LEARN;
                            break;
                        case MVAction.Process:
                            mvAction = MachineVisionLib.MVAction.MV_ACTION_PROCESS;
                            break;
                        default:
                            mvAction = MachineVisionLib.MVAction.MV_ACTION_NONE;
                            break;
                    }

                    // The native call receives only one of the three known actions, chosen by the
                    // switch above.
                    TemplateMatching.SetAction((MachineVisionLib.CTemplMatchParameters*)_mvParams, mvAction);
                }
            }
            // Reverse mapping. An unknown native value, or a missing block, reads as None, so a
            // value written as out of range comes back as None.
            get
            {
                if (_mvParams != null)
                {
                    MachineVisionLib.MVAction mvAction = TemplateMatching.GetAction((MachineVisionLib.CTemplMatchParameters*)_mvParams);
                    switch (mvAction)
                    {
                        case MachineVisionLib.MVAction.MV_ACTION_NONE:
                            return MVAction.None;

                        case MachineVisionLib.MVAction.MV_ACTION_LEARN:
                            return MVAction.Learn;

                        case MachineVisionLib.MVAction.MV_ACTION_PROCESS:
                            return MVAction.Process;

                        default:
                            return MVAction.None;
                    }
                }
                return MVAction.None;
            }
        }

        /// <summary>
        /// Gets/Sets the matching threshold.
        /// </summary>
        public unsafe double MatchingThreshold
        {
            // Returns the native matching threshold, or 1 when no block is attached, which looks
            // the same as a stored 1.
            get
            {
                if (_mvParams != null)
                {
                    return TemplateMatching.GetMatchingThreshold((MachineVisionLib.CTemplMatchParameters*)_mvParams);
                }
                return 1;
            }
            // Forwards the threshold unchanged; no range check is made here.
            set
            {
                if (_mvParams != null)
                {
                    TemplateMatching.SetMatchingThreshold((MachineVisionLib.CTemplMatchParameters*)_mvParams, value);
                }
            }
        }
    }
}
