using System;

namespace BrataLix
{
  /// <summary>
  /// Holds one 8-bit mono sample. The value is fixed at construction and has no setter.
  /// </summary>
  public class MPixelValueMono8 : IMPixelValue
  {
    byte _value;
    public virtual MPixelType PixelType { get { return MPixelType.Mono8; } }

    /// <summary>
    /// Constructor
    /// </summary>
    public MPixelValueMono8(byte Value)
    {
      _value = Value;
    }
    /// <summary>
    /// Constructor
    /// </summary>
    public MPixelValueMono8()
    {
      _value = 0;
    }
    /// <summary>
    /// Value
    /// </summary>
    public byte Value
    {
      get
      {
        return _value;
      }
    }
    /// <summary>
    /// Converts to a string.
    /// </summary>
    /// <returns>String description.</returns>
    public override string ToString()
    {
      // Pads to three digits, so 7 prints as "Mono8(007)".
      return String.Format("Mono8({0:000})", _value);
    }
  }

  /// <summary>
  /// Holds one 16-bit mono sample. The value is fixed at construction and has no setter.
  /// </summary>
  public class MPixelValueMono16 : IMPixelValue
  {
    ushort _value;
    public virtual MPixelType PixelType { get { return MPixelType.Mono16; } }

    /// <summary>
    /// Constructor
    /// </summary>
    public MPixelValueMono16(ushort Value)
    {
      _value = Value;
    }
    /// <summary>
    /// Constructor
    /// </summary>
    public MPixelValueMono16()
    {
      _value = 0;
    }
    /// <summary>
    /// Value
    /// </summary>
    public ushort Value
    {
      get
      {
        return _value;
      }
    }
    /// <summary>
    /// Converts to a string.
    /// </summary>
    /// <returns>String description.</returns>
    public override string ToString()
    {
      // Pads to five digits, so 300 prints as "Mono16(00300)".
      return String.Format("Mono16({0:00000})", _value);
    }
  }
  
  /// <summary>
  /// Base for mono pixel values whose storage type is chosen by the subclass. Each subclass
  /// supplies the matching PixelType.
  /// </summary>
  public abstract class MMonoPixelValue<TStorage> :IMPixelValue
  {
    TStorage _value;
    public abstract MPixelType PixelType{ get; }
    /// <summary>
    /// Value
    /// </summary>
    public TStorage Value
    {
      get
      {
        return _value;
      }
    }
    /// <summary>
    /// Constructor
    /// </summary>
    public MMonoPixelValue()
    {
      TStorage _default;
      _default = default(TStorage);
      // With no argument, the value is default(TStorage), which is 0 for the numeric storage types
      // used here.
      _value = _default;
    }
    /// <summary>
    /// Constructor
    /// </summary>
    public MMonoPixelValue(TStorage Value)
    {
      _value = Value;
    }
  }

  /// <summary>
  /// Double-precision mono pixel; its PixelType maps to XPT_MONOD in ImageUtility.
  /// </summary>
  public class MPixelValueMonoDF : MMonoPixelValue<double>
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public MPixelValueMonoDF()
      : base(0)
    {
    }
    /// <summary>
    /// Constructor
    /// </summary>
    public MPixelValueMonoDF(double value)
      : base(value)
    {
    }

    public override MPixelType PixelType{ get { return MPixelType.MonoDF; } }

    /// <summary>
    /// Converts to a string.
    /// </summary>
    /// <returns>String description.</returns>
    public override string ToString()
    {
      // Rounds to two decimals for display only, so 1.005 may print as "MonoDF(1.00)" or
      // "MonoDF(1.01)" while Value keeps full precision.
      return String.Format("MonoDF({0:0.00})", Value);
    }
  }

  /// <summary>
  /// Single-precision mono pixel; its PixelType maps to XPT_MONOF in ImageUtility.
  /// </summary>
  public class MPixelValueMonoSF : MMonoPixelValue<float>
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public MPixelValueMonoSF()
      : base(0)
    {
    }
    /// <summary>
    /// Constructor
    /// </summary>
    public MPixelValueMonoSF(float value)
      : base(value)
    {
    }

    public override MPixelType PixelType{ get { return MPixelType.MonoSF; } }

    /// <summary>
    /// Converts to a string.
    /// </summary>
    /// <returns>String description.</returns>
    public override string ToString()
    {
      return String.Format("MonoSF({0:0.00})", Value);
    }
  }

  /// <summary>
  /// Three 8-bit channels that are fixed at construction.
  /// </summary>
  public class MPixelValueRGB8 : IMPixelValue
  {
    byte _r;
    byte _g;
    byte _b;
    public virtual MPixelType PixelType{ get { return MPixelType.RGB8; } }
    /// <summary>
    /// Constructor
    /// </summary>
    public MPixelValueRGB8(byte r,byte g,byte b)
    {
      _r = r;
      _g = g;
      _b = b;
    }
    /// <summary>
    /// Constructor
    /// </summary>
    public MPixelValueRGB8()
    {
      _r = 0;
      _g = 0;
      _b = 0;
    }
    /// <summary>
    /// Value
    /// </summary>
    public byte R
    {
      get
      {
        return _r;
      }
    }
    /// <summary>
    /// Value
    /// </summary>
    public byte G
    {
      get
      {
        return _g;
      }
    }
    /// <summary>
    /// Value
    /// </summary>
    public byte B
    {
      get
      {
        return _b;
      }
    }
    /// <summary>
    /// Converts to a string.
    /// </summary>
    /// <returns>String description.</returns>
    public override string ToString()
    {
      byte c=_b;
      byte g=_g;
      byte r=_r;
      // Prints in R, G, B order regardless of field order, so (1, 2, 3) prints as "RGB8(001, 002,
      // 003)".
      return String.Format("RGB8({0:000}, {1:000}, {2:000})",r,g,c);
    }
  }

  /// <summary>
  /// Three 16-bit channels that are fixed at construction.
  /// </summary>
  public class MPixelValueRGB16 : IMPixelValue
  {
    ushort _r;
    ushort _g;
    ushort _b;
    public virtual MPixelType PixelType{ get { return MPixelType.RGB16; } }
    /// <summary>
    /// Constructor
    /// </summary>
    public MPixelValueRGB16(ushort r,ushort g,ushort b)
    {
      _r = r;
      _g = g;
      _b = b;
    }
    /// <summary>
    /// Constructor
    /// </summary>
    public MPixelValueRGB16()
    {
      _r = 0;
      _g = 0;
      _b = 0;
    }
    /// <summary>
    /// Value
    /// </summary>
    public ushort R
    {
      get
      {
        return _r;
      }
    }
    /// <summary>
    /// Value
    /// </summary>
    public ushort G
    {
      get
      {
        return _g;
      }
    }
    /// <summary>
    /// Value
    /// </summary>
    public ushort B
    {
      get
      {
        return _b;
      }
    }
    /// <summary>
    /// Converts to a string.
    /// </summary>
    /// <returns>String description.</returns>
    public override string ToString()
    {
      ushort c=_b;
      ushort g=_g;
      ushort r=_r;
      // The "000" format sets a minimum width, not a maximum, so 4095 prints all four digits.
      return String.Format("RGB16({0:000}, {1:000}, {2:000})",r,g,c);
    }
  }
}
