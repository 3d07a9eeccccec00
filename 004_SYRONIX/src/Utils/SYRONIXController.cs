/*
 * Abstract base for controller handling: it declares a tree of Grasshopper strings, a list of
 * string IDs and an integer array as public fields, plus scanning and connecting operations that
 * each subclass must implement.
 */
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using System.Collections.Generic;

namespace SYRONIX.Utils{ 
    public abstract class SYRONIXController{
        public enum ControllerType
        {
            /// <summary>
            /// REAL controller
            /// </summary>
            Real,
            /// <summary>
            /// Virtual controller
            /// </summary>
            Virtual
        }
        public enum ExternalAxisConnection
        {
            /// <summary>
            /// 외부축Connected를 의미한다.
            /// </summary>
            Connected,

            /// <summary>
            /// 외부축 NotConnected를 의미한다.
            /// </summary>
            NotConnected
        }


        public GH_Structure<GH_String> systemInfo_ghStr;
        public List<GH_String> systemID_list;
        public int[] numofControllers;
        /// <summary>
        /// The scan is told which ControllerType to look for, real or virtual, while connecting
        /// takes no arguments and so works from state the subclass keeps.
        /// </summary>
        public abstract void scanningController(ControllerType controllerType);
        public abstract void connectController();



    }

}
