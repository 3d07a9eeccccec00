/*
 * Translates pixel-format identifiers between the MPixelType enum and LorlaviaCommon.XPixelType,
 * and reports a sample width and channel count for an MPixelType. The two GetPixelType overloads
 * are mirror tables over the same 21 formats, so converting any of those formats one way and back
 * returns the value you started with. Any other value becomes XPT_NONE or MPixelType.Unknown. All
 * methods are static and keep no state.
 */
namespace BrataLix
{
  /// <summary>
  /// Image format methods.
  /// </summary>
  class ImageUtility
  {
    /// <summary>
    /// Converts between pixel types
    /// </summary>
    /// <param name="pt">An MPixelType</param>
    /// <returns>An XPixelType</returns>
    public static LorlaviaCommon.XPixelType GetPixelType(MPixelType pt)
    {
      // Each case returns directly, so the order of cases does not matter. A new MPixelType member
      // needs a case here and a matching case in the reverse overload, or it will not survive a
      // round trip.
      switch (pt)
      {
        case MPixelType.Mono8:
          return LorlaviaCommon.XPixelType.XPT_MONO8;
        case MPixelType.Mono12Packed:
          return LorlaviaCommon.XPixelType.XPT_MONO12PACKED;
        case MPixelType.BayerGR8:
          return LorlaviaCommon.XPixelType.XPT_BAYERGR8;
        case MPixelType.BayerRG8:
          return LorlaviaCommon.XPixelType.XPT_BAYERRG8;
        case MPixelType.BayerGB8:
          return LorlaviaCommon.XPixelType.XPT_BAYERGB8;
        case MPixelType.BayerBG8:
          return LorlaviaCommon.XPixelType.XPT_BAYERBG8;
        case MPixelType.BayerRG12Packed:
          return LorlaviaCommon.XPixelType.XPT_BAYERRG12PACKED;
        case MPixelType.BayerGR16:
          return LorlaviaCommon.XPixelType.XPT_BAYERGR16;
        case MPixelType.BayerRG16:
          return LorlaviaCommon.XPixelType.XPT_BAYERRG16;
        case MPixelType.Mono16:
          return LorlaviaCommon.XPixelType.XPT_MONO16;
        case MPixelType.RGB8:
          return LorlaviaCommon.XPixelType.XPT_RGB8;
        case MPixelType.RGB16:
          return LorlaviaCommon.XPixelType.XPT_RGB16;
        case MPixelType.RGBA8:
          return LorlaviaCommon.XPixelType.XPT_RGBA8;
        case MPixelType.RGBA16:
          return LorlaviaCommon.XPixelType.XPT_RGBA16;
        case MPixelType.Mono14:
          return LorlaviaCommon.XPixelType.XPT_MONO14;
        case MPixelType.Mono12:
          return LorlaviaCommon.XPixelType.XPT_MONO12;
        case MPixelType.RGB14:
          return LorlaviaCommon.XPixelType.XPT_RGB14;
        case MPixelType.RGB12:
          return LorlaviaCommon.XPixelType.XPT_RGB12;
        case MPixelType.MonoSF:
          return LorlaviaCommon.XPixelType.XPT_MONOF;
        case MPixelType.MonoDF:
          return LorlaviaCommon.XPixelType.XPT_MONOD;
        case MPixelType.BayerRG12:
          return LorlaviaCommon.XPixelType.XPT_BAYERRG12UNPACKED;
      }
      // This is the fallback for every MPixelType without a case, including Unknown. Callers see
      // XPT_NONE rather than an exception.
      return LorlaviaCommon.XPixelType.XPT_NONE;
    }
    /// <summary>
    /// Converts between pixel types
    /// </summary>
    /// <param name="pt">An XPixelType</param>
    /// <returns>An MPixelType</returns>
    public static MPixelType GetPixelType(LorlaviaCommon.XPixelType pt)
    {
      // This is the inverse of the overload above. For example, XPT_MONOF maps to MonoSF, which
      // the overload above maps back to XPT_MONOF.
      switch (pt)
      {
        case LorlaviaCommon.XPixelType.XPT_MONO8:
          return MPixelType.Mono8;
        case LorlaviaCommon.XPixelType.XPT_MONO12PACKED:
          return MPixelType.Mono12Packed;
        case LorlaviaCommon.XPixelType.XPT_BAYERGR8:
          return MPixelType.BayerGR8;
        case LorlaviaCommon.XPixelType.XPT_BAYERRG8:
          return MPixelType.BayerRG8;
        case LorlaviaCommon.XPixelType.XPT_BAYERGB8:
          return MPixelType.BayerGB8;
        case LorlaviaCommon.XPixelType.XPT_BAYERBG8:
          return MPixelType.BayerBG8;
        case LorlaviaCommon.XPixelType.XPT_BAYERRG12PACKED:
          return MPixelType.BayerRG12Packed;
        case LorlaviaCommon.XPixelType.XPT_BAYERGR16:
          return MPixelType.BayerGR16;
        case LorlaviaCommon.XPixelType.XPT_BAYERRG16:
          return MPixelType.BayerRG16;
        case LorlaviaCommon.XPixelType.XPT_MONO16:
          return MPixelType.Mono16;
        case LorlaviaCommon.XPixelType.XPT_RGB8:
          return MPixelType.RGB8;
        case LorlaviaCommon.XPixelType.XPT_RGB16:
          return MPixelType.RGB16;
        case LorlaviaCommon.XPixelType.XPT_RGBA8:
          return MPixelType.RGBA8;
        case LorlaviaCommon.XPixelType.XPT_RGBA16:
          return MPixelType.RGBA16;
        case LorlaviaCommon.XPixelType.XPT_MONO14:
          return MPixelType.Mono14;
        case LorlaviaCommon.XPixelType.XPT_RGB14:
          return MPixelType.RGB14;
        case LorlaviaCommon.XPixelType.XPT_MONO12:
          return MPixelType.Mono12;
        case LorlaviaCommon.XPixelType.XPT_RGB12:
          return MPixelType.RGB12;
        case LorlaviaCommon.XPixelType.XPT_MONOF:
          return MPixelType.MonoSF;
        case LorlaviaCommon.XPixelType.XPT_MONOD:
          return MPixelType.MonoDF;
        case LorlaviaCommon.XPixelType.XPT_BAYERRG12UNPACKED:
          return MPixelType.BayerRG12;
      }
      // This is the fallback for every XPixelType without a case, including XPT_NONE. An
      // unrecognized value therefore reaches the caller as Unknown instead of failing.
      return MPixelType.Unknown;
    }

    /// <summary>
    /// Retrieves the number of bits supplied pixel type.
    /// </summary>
    /// <param name="pt">The pixel type</param>
    /// <returns>An integer number of bits per pixel</returns>
    public static int GetBitsPerPixel(MPixelType pt)
    {
        // Starts at 0, so any type that no case lists keeps 0. That includes MonoSF, MonoDF and
        // Unknown, so callers must handle a width of 0.
        int bits = 0;
        switch (pt)
        {
            case MPixelType.Mono8:
            case MPixelType.BayerGR8:
            case MPixelType.BayerRG8:
            case MPixelType.BayerGB8:
            case MPixelType.BayerBG8:
            case MPixelType.RGB8:
            case MPixelType.RGBA8:
              // These are 8-bit sample formats. The result does not scale with channels: RGB8 and
              // RGBA8 give 8, the same as Mono8.
              bits = 8;
              break;
            // Every 12-, 14- and 16-bit format, packed or not, is reported as 16. For example,
            // Mono12Packed and Mono12 both give 16, matching a 16-bit container per sample.
            case MPixelType.Mono12Packed:
            case MPixelType.BayerRG12Packed:
            case MPixelType.BayerGR16:
            case MPixelType.BayerRG16:
            case MPixelType.Mono16:
            case MPixelType.RGB16:
            case MPixelType.RGBA16:
            case MPixelType.Mono14:
            case MPixelType.Mono12:
            case MPixelType.RGB14:
            case MPixelType.RGB12:
            case MPixelType.BayerRG12:
              bits = 16;
              break;
        }
        // Only three results are possible: 0, 8 or 16.
        return bits;
    }

    /// <summary>
    /// Gets the number of channels in the pixel type.
    /// </summary>
    /// <param name="pt">An MPixelType</param>
    /// <returns>An integer number of channels per pixel</returns>
    public static int GetNumChannels(MPixelType pt)
    {
        // Starts at 1, so unlisted types, including Unknown, are treated as single-channel. The
        // explicit mono cases below therefore give the same answer as the default.
        int num = 1;
        switch (pt)
        {
            case MPixelType.Mono8:
            case MPixelType.Mono12Packed:
            case MPixelType.Mono16:
            case MPixelType.Mono14:
            case MPixelType.Mono12:
            case MPixelType.MonoSF:
            case MPixelType.MonoDF:
              num = 1;
              break;
            // Bayer mosaic formats are counted as 3 channels alongside the RGB formats.
            case MPixelType.BayerGR8:
            case MPixelType.BayerRG8:
            case MPixelType.BayerGB8:
            case MPixelType.BayerBG8:
            case MPixelType.BayerRG12Packed:
            case MPixelType.BayerGR16:
            case MPixelType.BayerRG16:
            case MPixelType.RGB8:
            case MPixelType.RGB16:
            case MPixelType.RGBA8:
            case MPixelType.RGBA16:
            case MPixelType.RGB14:
            case MPixelType.RGB12:
            case MPixelType.BayerRG12:
              // RGBA8 and RGBA16 are also counted as 3 here, not 4. Code that sizes buffers from
              // this result gets 3 for every type in this group.
              num = 3;
              break;
        }
        // Only 1 or 3 can be returned. For example, BayerRG16 gives 3 and MonoDF gives 1.
        return num;
    }
  }
}
