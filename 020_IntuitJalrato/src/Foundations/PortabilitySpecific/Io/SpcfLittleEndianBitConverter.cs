using System;

using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Io;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Io
{

  /// <summary>
  ///   <para>
  ///     .NET version of SpcfLittleEndianBitConverter.
  ///   </para>
  /// </summary>
  internal class SpcfLittleEndianBitConverter : SpcfBitConverter
  {

    public override SpcfByteOrderEnum ByteOrder
    {
      get
      {
        SpcfByteOrderEnum result = SpcfByteOrderEnum.LittleEndian;
        return result;
      }
    }

    /// <summary>
    /// BitConverter follows the byte order of the machine, so these conversions give little-endian
    /// only on little-endian hardware. For example, FromInt(1) gives 01 00 00 00 there.
    /// </summary>
    public override byte[] FromBoolean( bool b )
    {
      byte[] buf = BitConverter.GetBytes(b);
      return buf;
    }

    public override byte[] FromChar( char c )
    {
      byte[] buf = BitConverter.GetBytes(c);
      return buf;
    }

    public override byte[] FromDouble( double d )
    {
      byte[] buf = BitConverter.GetBytes(d);
      return buf;
    }

    public override byte[] FromFloat( float f )
    {
      byte[] buf = BitConverter.GetBytes(f);
      return buf;
    }

    public override byte[] FromInt( int i )
    {
      byte[] buf = BitConverter.GetBytes(i);
      return buf;
    }

    public override byte[] FromLong( long l )
    {
      byte[] buf = BitConverter.GetBytes(l);
      return buf;
    }

    public override byte[] FromShort( short s )
    {
      byte[] buf = BitConverter.GetBytes(s);
      return buf;
    }

    /// <summary>
    /// Each reader checks that the buffer holds the type's size in bytes starting at index 0, which
    /// is 1, 2, 4 or 8. Any bytes past that size are ignored.
    /// </summary>
    public override bool ToBoolean( byte[] buffer )
    {
      SpcfParamValidator.CheckArrayParams(buffer, 0, 1);
      bool i = BitConverter.ToBoolean(buffer, 0);
      return i;
    }

    public override char ToChar( byte[] buffer )
    {
      SpcfParamValidator.CheckArrayParams(buffer, 0, 2);
      char c = BitConverter.ToChar(buffer, 0);
      return c;
    }

    public override double ToDouble( byte[] buffer )
    {
      SpcfParamValidator.CheckArrayParams(buffer, 0, 8);
      double d = BitConverter.ToDouble(buffer, 0);
      return d;
    }

    public override float ToFloat( byte[] buffer )
    {
      SpcfParamValidator.CheckArrayParams(buffer, 0, 4);
      float f = BitConverter.ToSingle(buffer, 0);
      return f;
    }

    public override int ToInt( byte[] buffer )
    {
      SpcfParamValidator.CheckArrayParams(buffer, 0, 4);
      int i = BitConverter.ToInt32(buffer, 0);
      return i;
    }

    public override long ToLong( byte[] buffer )
    {
      SpcfParamValidator.CheckArrayParams(buffer, 0, 8);
      long l = BitConverter.ToInt64(buffer, 0);
      return l;
    }

    public override short ToShort( byte[] buffer )
    {
      SpcfParamValidator.CheckArrayParams(buffer, 0, 2);
      short s = BitConverter.ToInt16(buffer, 0);
      return s;
    }

  }
}
