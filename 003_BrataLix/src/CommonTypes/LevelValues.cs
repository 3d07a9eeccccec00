using System;
using System.Linq;

namespace BrataLix.CommonTypes
{
    /// <summary>
    /// Represents the signal input and output range mapping for auto exposure control
    /// </summary>
    public class LevelValues
    {
        /// <summary>
        ///  Constructor which takes another LevelValues object
        /// </summary>
        /// <param name="l">LevelValues object to copy and deep clone</param>
        public LevelValues(LevelValues l)
        {
            this.inputBlack = l.inputBlack;
            this.inputGray = l.inputGray;
            this.inputWhite = l.inputWhite;
            this.outputBlack = l.outputBlack;
            this.outputWhite = l.outputWhite;
            this.maxLevels = l.maxLevels;
        }

        // Input and Output ranges are inclusive [Black, White]
        /// <summary>
        /// This constructor will infer a midway point between the input black and white levels.
        /// </summary>
        /// <param name="iB">Input Black, lowest possible input signal level.</param>
        /// <param name="iW">Input White, highest possible input signal level.</param>
        /// <param name="oB">Output Black, lowest possible output signal level, black value.</param>
        /// <param name="oW">Output white, highest possible output signal level, white value.</param>
        /// <param name="m">Maximum signal level.</param>
        public LevelValues(int iB, int iW, int oB, int oW, int m)
        {
            this.inputBlack = iB;
            // Integer division rounds the gray point down, so iB 0 and iW 255 give 127.
            this.inputGray = (iB + iW) / 2;
            this.inputWhite = iW;
            this.outputBlack = oB;
            this.outputWhite = oW;
            this.maxLevels = m;
        }

        /// <summary>
        /// This constructor will infer midpoint values for output and gray for both input and output.
        /// </summary>
        /// <param name="iB">Input Black, lowest possible input signal level.</param>
        /// <param name="iG">Input Gray, mid-point input signal level.</param>
        /// <param name="iW">Input White, highest possible input signal level.</param>
        /// <param name="oB">Output Black, lowest possible output signal level, black value.</param>
        /// <param name="oW">Output white, highest possible output signal level, white value.</param> 
        /// <param name="m">Maximum signal level.</param>
        public LevelValues(int iB, int iG, int iW, int oB, int oW, int m)
        {
            this.inputBlack = iB;
            this.inputGray = iG;
            this.inputWhite = iW;
            this.outputBlack = oB;
            this.outputWhite = oW;
            this.maxLevels = m;
        }

        /// <summary>
        /// This constructor will set the output values to the maximum display range.
        /// </summary>
        /// <param name="max">Maximum signal level.</param>
        public LevelValues(int max)
        {
            this.inputBlack = 0;
            // The top usable level is one below max, so max 256 gives black 0, gray 127, white 255
            // and output 0 to 255.
            int tmp = max - 1;
            this.inputGray = tmp / 2;
            this.inputWhite = tmp;
            this.outputBlack = 0;
            this.outputWhite = tmp;
            this.maxLevels = max;
        }

        /// <summary>
        /// Identical values, extents, etc.?
        /// </summary>
        /// <param name="levels">Levels to compare.</param>
        /// <returns>True if levels are equal, false otherwise.</returns>
        public bool LevelsEqual(LevelValues levels)
        {
            // A null argument compares as not equal instead of throwing.
            if (null == levels)
                return false;

            // maxLevels is left out of the comparison, so two mappings over different level counts
            // can still be equal.
            if (inputBlack == levels.inputBlack &&
                inputGray == levels.inputGray &&
                inputWhite == levels.inputWhite &&
                outputBlack == levels.outputBlack &&
                outputWhite == levels.outputWhite)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Clip the output levels such that ouput range is within [0, maxLevels)
        /// </summary>
        public void ClipToMaxLevels()
        {
            // Output white is capped at maxLevels - 1, so maxLevels 256 gives at most 255; output
            // black is not clipped.
            outputWhite = Math.Min(maxLevels - 1, outputWhite);
            // Input black and gray are capped one step lower, at maxLevels - 2, so there is room
            // for a distinct white; maxLevels 256 caps them at 254.
            inputBlack = Math.Min(inputBlack, maxLevels - 2);
            inputGray = Math.Min(inputGray, maxLevels - 2);
            inputWhite = Math.Min(inputWhite, maxLevels - 1);
        }

        #region Public Properties

        /// <summary>
        /// Lowest possible input signal level.
        /// </summary>
        public int InputBlack
        {
            get { return inputBlack; }
            // The setters do no range checks; callers can call ClipToMaxLevels after setting
            // values to bring them back into range.
            set { inputBlack = value; }
        }

        /// <summary>
        /// Mid-point input signal level.
        /// </summary>
        public int InputGray
        {
            get { return inputGray; }
            set { inputGray = value; }
        }

        /// <summary>
        ///  Highest possible input signal level.
        /// </summary>
        public int InputWhite
        {
            get { return inputWhite; }
            set { inputWhite = value; }
        }

        /// <summary>
        /// Lowest possible output signal level.
        /// </summary>
        public int OutputBlack
        {
            get { return outputBlack; }
            set { outputBlack = value; }
        }

        /// <summary>
        /// Highest possible output signal level.
        /// </summary>
        public int OutputWhite
        {
            get { return outputWhite; }
            set { outputWhite = value; }
        }

        /// <summary>
        /// Maximum possible output signal level.
        /// </summary>
        public int MaxLevels
        {
            get { return maxLevels; }
            set { maxLevels = value; }
        }

        #endregion // Public Properties

        #region Private Data

        int inputBlack;
        int inputGray;
        int inputWhite;
        int outputBlack;
        int outputWhite;
        int maxLevels;

        #endregion // Private Data

    } // LevelValues

}
